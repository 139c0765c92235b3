/*
 * Builds the creature info screen and turns presses on it into queued alert boxes. Reset stops the
 * current location, records this mode as the shop origin, adds a handler for Creature
 * notifications, and lays out the icon button, name, level and species text, HP and XP bars and
 * three ability slot buttons, followed by the back and shop buttons. On fat screens the icon and
 * text sit side by side in a scaled container; otherwise they are stacked. Update polls each
 * button's ActionComplete flag to queue alerts through NotificationManager, refreshes the name
 * text, and returns to ModeTellera on the back button or the gamepad Back. The static button and
 * text fields are replaced on every Reset, and Update depends on Reset having filled them.
 */
using System.Collections.Generic;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkContent;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraHandlers;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Tellera.TelleraCore.TelleraObjects.UI.StatBars;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Tellera.TelleraCore.TelleraModes
{
    public class ModeCreatureInfo : GameModeTellera
    {
        /// <summary>
        /// Taken from DataManager.Creature in Reset; Update reads its name each frame, and ability
        /// presses set its TargetSlot.
        /// </summary>
        private CreatureObject _creature;
        private ButtonObject _backButton;
        /// <summary>
        /// Replaced with a fresh list each time ShowCreatureAbilities runs, so only the current
        /// screen's buttons are polled.
        /// </summary>
        private static List<AbilityButton> _skillButtonList = new List<AbilityButton>();

        // creature button
        private static ClickableObject _creatureButton;
        private static TextObject _creatureName;

        public ModeCreatureInfo(TelleraMainGame game)
            : base(game)
        {
        }

        private static void ShowCreatureDescription(TelleraMainGame game, CreatureObject creature)
        {
            // Positions are in sixths of the usable height; e.g. a height of 1200 gives 200, so
            // wide screens put the bars at 700.
            var sixthScreenHeight = ResolutionCalculator.UsefulScreenSize.Y/6;

            // All three groups are centred horizontally; only their heights depend on the screen
            // shape.
            var xPos = ResolutionCalculator.ScreenCentre.X;

            Vector2 iconPos;
            Vector2 barPos;
            Vector2 skillsPos;

            if (ResolutionCalculator.IsFatScreen)
            {

                // At a usable height of 1200, the icon sits at 300 and the skills at 1040; the
                // stacked branch below gives 200, 720 and 1020.
                iconPos =   new Vector2(xPos, sixthScreenHeight * 1.5f);
                barPos =    new Vector2(xPos, sixthScreenHeight * 3.5f);
                skillsPos = new Vector2(xPos, sixthScreenHeight * 5.2f);
            }
            else
            {

                iconPos =   new Vector2(xPos, sixthScreenHeight * 1f);
                barPos =    new Vector2(xPos, sixthScreenHeight * 3.6f );
                skillsPos = new Vector2( xPos, sixthScreenHeight * 5.1f );
            }


            ShowCreatureIcon(game, iconPos, creature, ResolutionCalculator.IsFatScreen);
            ShowCreatureBars(game, barPos, creature);
            ShowCreatureAbilities(game, skillsPos);
        }

        private static void ShowCreatureIcon(
            TelleraMainGame game, Vector2 position, 
            CreatureObject creature, bool fatScreen)
        {
            // A sixth of the full screen width; at a width of 1200 the icon button sits 200 left
            // of the container centre.
            var offset =
                ResolutionCalculator.ScreenSize.Width / 6f;

            var iconDecorator = game.Textures["CreatureIconDecorator"];
            var userContainer = game.Textures["UserMenuDecorator"];

            if (fatScreen)
            { 
                // The container is stretched to 1.2 wide and 0.75 tall and sits at depth 0.501,
                // just behind the button and text at 0.5.
                var decorator = new SpriteObject(game, position, userContainer)
                {
                    LayerDepth = 0.501f
                };
                decorator.SetScale(new Vector2(1.2f, 0.75f));
                decorator.SetColour(GameColours.MenuColour);
                game.GameObjects.Add(decorator);

                var creatureIcon = creature.Icon;

                var buttonPosition = new Vector2(position.X - offset, position.Y);
            
                _creatureButton = new ClickableObject(
                    game, buttonPosition, iconDecorator)
                {
                    SpriteIcon = creatureIcon,
                    LayerDepth = 0.5f,
                    Pulse = true
                };
                _creatureButton.SetScale(0.8f);

                game.GameObjects.Add(_creatureButton);

                var textMargin = 20;

                // The name and the species line both start 20 units right of the container centre;
                // the species line is 10 lower and uses Near vertical alignment, where the name
                // uses Far.
                var textPosition = new Vector2(position.X+textMargin, position.Y);

                _creatureName =
                    new TextObject(
                        game,
                        GameHost.GameFont,
                        textPosition, creature.Name,
                        TextObject.TextAlignment.Near, TextObject.TextAlignment.Far, new Vector2(0.65f))
                    {
                        LayerDepth = 0.5f,
                        SpriteColour = GameColours.TextColour
                    };
                game.GameObjects.Add(_creatureName);

                var speciesWithLvlTopMargin = 10;

                var speciesWithLvlPosition = new Vector2(position.X+textMargin,
                    position.Y+speciesWithLvlTopMargin);

                var speciesWithLvl =
                    new TextObject(
                        game,
                        GameHost.GameFont,
                        speciesWithLvlPosition,
                        $"lvl {creature.Level} {creature.Species}",
                        TextObject.TextAlignment.Near,TextObject.TextAlignment.Near,
                        new Vector2(0.4642857f))
                    {
                        LayerDepth = 0.5f,
                        SpriteColour = GameColours.TextColour
                    };
                game.GameObjects.Add(speciesWithLvl);

                // Ends the fat-screen layout so the stacked layout below is built only on other
                // screens.
                return;
            }

            var icon = creature.Icon;

            _creatureButton = new ClickableObject(
                game, position, iconDecorator)
            {
                SpriteIcon = icon,
                LayerDepth = 0.5f,
                Pulse = true
            };
            _creatureButton.SetScale(0.8f);

            game.GameObjects.Add(_creatureButton);

            var creatureButtonTexture = _creatureButton.SpriteTexture;
            // Half the button texture's height after the 0.8 scale; a 200-high texture gives 80,
            // so the name's top lands at position.Y + 90.
            var creatureButtonHeight = creatureButtonTexture.Height *0.8f / 2;
            var textVerticalMargin = 10;

            var creatureNameReal = position + new Vector2(0,creatureButtonHeight+textVerticalMargin);

            _creatureName =
                new TextObject(
                    game,
                    GameHost.GameFont,
                    creatureNameReal, creature.Name,
                    TextObject.TextAlignment.Center,TextObject.TextAlignment.Near, new Vector2(0.65f))
                {
                    LayerDepth = 0.5f,
                    SpriteColour = GameColours.TextColour
                };
            game.GameObjects.Add(_creatureName);

            var nameSize = GameHost.GameFont.MeasureString(creature.Name);

            // Drops below the name by the measured name height times the name's 0.65 scale; a
            // measured height of 40 puts the species 26 below the name.
            var creatureSpeciesPosition = new Vector2(position.X, _creatureName.PositionY+nameSize.Y * 0.65f); 

            var creatureSpecies =
                new TextObject(
                    game,
                    GameHost.GameFont,
                    creatureSpeciesPosition,
                    $"lvl {creature.Level} {creature.Species}",
                    TextObject.TextAlignment.Center, TextObject.TextAlignment.Near,
                    new Vector2(0.5f))
                {
                    LayerDepth = 0.5f,
                    SpriteColour = GameColours.TextColour
                };
            game.GameObjects.Add(creatureSpecies);

        }

        private static void ShowCreatureBars(TelleraMainGame game, Vector2 position, CreatureObject creature)
        {
            //top bar
            var topBar = game.Textures["BarTop"];
            // Half the BarTop height plus 8; a 30-high texture gives 23, so the HP bar sits 23
            // above the position, the XP bar 23 below, and the two are 46 apart.
            var topBarOffset = new Vector2(0, topBar.Height/2f + 8f);
            var barHpPosition = position - topBarOffset;

            var barHp = new StatBar(game, barHpPosition, creature, StatBar.BarType.Hp){
                LayerDepth = 0.5f
            };
            game.GameObjects.Add(barHp);

            //bot bar
            var barXPPosition = position + topBarOffset;

            var barXp = new StatBar(game, barXPPosition, creature, StatBar.BarType.Xp){
                LayerDepth = 0.5f
            };
            game.GameObjects.Add(barXp);
        }


        private static void ShowCreatureAbilities(TelleraMainGame game, Vector2 position)
        {
            var creature = DataManager.Creature;

            _skillButtonList = new List<AbilityButton>();
            for (var i = 1; i <= 3; i ++)
            {
                // Slots go at one, two and three quarters of the usable width; at 800 that is 200,
                // 400 and 600.
                var equipInterval = ResolutionCalculator.UsefulScreenSize.X/ 4;
                var xPos = equipInterval * i;

                var buttonPosition = new Vector2(xPos, position.Y);

                // Defaults to slot One; the switch maps i values 1 to 3 to slots One to Three.
                var slot = CreatureObject.EquipmentSlot.One;

                switch (i)
                {
                    case 1:
                        slot = CreatureObject.EquipmentSlot.One;
                        break;
                    case 2:
                        slot = CreatureObject.EquipmentSlot.Two;
                        break;
                    case 3:
                        slot = CreatureObject.EquipmentSlot.Three;
                        break;
                }

                // Stays null when nothing is equipped in the slot, and the button is still created
                // for that empty slot.
                ItemAbility ability = null;
                if (creature.EquippedAbilities.ContainsKey(slot))
                    ability = creature.EquippedAbilities[slot];

                var skillButton = new AbilityButton(game, buttonPosition, ability, slot)
                {
                    LayerDepth = 0.5f,
                };

                _skillButtonList.Add(skillButton);
            }

            // All three buttons are added to the game only after the list is complete.
            foreach (var skillButton in _skillButtonList)
                game.GameObjects.Add(skillButton);

        }

        /// <summary>
        /// For each button pressed this frame, the creature's TargetSlot is set before anything is
        /// queued. A filled slot queues an ability alert for its skill. An empty slot queues a
        /// blank ability alert only while DataManager.Creature, the same creature Reset stored, is
        /// not dead.
        /// </summary>
        private void CheckIfAbilityButtonHasBeenPressed(TelleraMainGame game)
        {
            foreach (var skillButton in _skillButtonList)
            {
                if (!skillButton.ActionComplete)
                    continue;

                var associatedSkill = skillButton.AssociatedSkill;

                _creature.TargetSlot = skillButton.EquipmentSlot;

                if(associatedSkill == null)
                {
                    if(!DataManager.Creature.IsDead)
                        NotificationManager.AddNotification(NotificationManager.NotifcationTypes.Creature, new AlertBoxAbility(game));

                    continue;
                }

                NotificationManager.AddNotification(NotificationManager.NotifcationTypes.Creature, new AlertBoxAbility(game, associatedSkill));
            }
        }

        private static void CheckIfCreatureButtonHasBeenPressed(TelleraMainGame game, CreatureObject creature)
        {
            // Has no null check and relies on Reset having created _creatureButton.
            if (!_creatureButton.ActionComplete)
                return;

            var creatureStatsAlert = new AlertBoxCreatureStats(game, creature);
            NotificationManager.AddNotification(NotificationManager.NotifcationTypes.Creature,creatureStatsAlert);
        }

        public override void Reset()
        {
            base.Reset();

            // The location is stopped before this screen's objects are built.
            TelleraGame.GameLocation.StopLocation();

            // This mode is recorded as ShopOrigin before the shop button is shown at the end of
            // Reset.
            NavigationManager.ShopOrigin = NavigationManager.NavigationLocations.ModeCreatureInfo;

            _creature = DataManager.Creature;

            var notificationHandler = new HandlerGameNotifications(TelleraGame, NotificationManager.NotifcationTypes.Creature);
            TelleraGame.GameObjects.Add(notificationHandler);

            ShowCreatureDescription(TelleraGame, _creature);

            //back button
            _backButton = UiContentGenerator.GenerateBackButton(TelleraGame);
            // The back button goes into the mode's own GameObjects, not TelleraGame.GameObjects
            // like the rest of the screen.
            _backButton.ExplodeObject();
            GameObjects.Add(_backButton);

            //shop button
            BackgroundManager.ShowBasicBackground(TelleraGame);
            UiContentGenerator.ShowShopButton(TelleraGame);
        }

        public override void Activate()
        {
            Reset();
            base.Activate();
        }

        public override void Deactivate()
        {
            // Removes every object from TelleraGame.GameObjects, including the notification
            // handler and everything Reset added there.
            TelleraGame.GameObjects.Clear();
            base.Deactivate();
        }

        public override void Update(GameTime gameTime)
        {
            //notification
            CheckIfCreatureButtonHasBeenPressed(TelleraGame, _creature);
            CheckIfAbilityButtonHasBeenPressed(TelleraGame);

            // Updated every frame, so a rename made from an alert shows at once.
            _creatureName.Text = _creature.Name;

            //back button
            if (_backButton.ActionComplete || GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                TelleraGame.SetGameMode<ModeTellera>();
            }

            TelleraGame.UpdateAll(gameTime);
            base.Update(gameTime);
        }
    }
}

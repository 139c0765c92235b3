/*
 * Builds the battle screen's bottom menu. It has two flipped corner decorations, a back button at
 * bottom-left, a bag button at bottom-right, three ability slots over a purple ability bar, and a
 * battle-timer stat bar. The decorations, ability bar and timer go into game.GameObjects at once.
 * The ability buttons, back button and bag button are held back until ShowMenu sets a flag. Update
 * then calls ExplodeMenuItems each frame, which adds one queued ability button per 100 ms, then
 * the back and bag buttons together, and clears the flag. EnableButtons and DisableButtons switch
 * the ability and bag buttons as a group, skipping slots marked DisablePermanently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Tellera.TelleraCore.TelleraObjects.UI.StatBars;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.UI.Menus
{
    public class MenuBattle : SpriteObject
    {
        /// <summary>
        /// Static, so every MenuBattle shares it. SetupAbilities clears and refills it with the
        /// three slot buttons that EnableButtons and DisableButtons iterate.
        /// </summary>
        private static readonly List<Tellera.GameFramework.SpriteObjects.ClickableObject> CreatureAbilityList = new List<Tellera.GameFramework.SpriteObjects.ClickableObject>();
        /// <summary>
        /// Static queue of objects revealed one at a time by ExplodeMenuItems. The constructor
        /// clears it and SetupAbilities fills it, so it holds the ability buttons of the most
        /// recently built menu.
        /// </summary>
        private static readonly List<SpriteObject> UiList = new List<SpriteObject>();
        public Tellera.GameFramework.SpriteObjects.ClickableObject EscapeButton;
        public Tellera.GameFramework.SpriteObjects.ClickableObject BagButton;
        /// <summary>
        /// Minimum game-time gap between two reveals in ExplodeMenuItems.
        /// </summary>
        private static readonly TimeSpan IntervalBetweenPopup = TimeSpan.FromMilliseconds(100);
        /// <summary>
        /// Game time of the last reveal. It starts at zero, so the first reveal happens once total
        /// game time passes 100 ms.
        /// </summary>
        private TimeSpan _lastTimePopup;
        /// <summary>
        /// Index of the next UiList entry to reveal. It is reset to 0 after the back and bag
        /// buttons are shown.
        /// </summary>
        private int _menuTimer;
        /// <summary>
        /// Set by ShowMenu and cleared by ExplodeMenuItems after the final reveal; Update checks it
        /// each frame.
        /// </summary>
        private bool _explodeMenuItems;

        public MenuBattle(TelleraMainGame game, Vector2 position, Texture2D texture, CreatureObject creature) : base(game, position, texture)
        {
            // The horizontal origin is the texture centre and the vertical origin its top, so
            // Position marks the middle of the menu's top edge.
            Origin = new Vector2(texture.Width/2f, 0);
            LayerDepth = 0.51f;
            const float menuIconLayerDepthAlteration = 0.01f;
            // Icons get depth 0.50 and the decorators 0.509, both just under the menu's own 0.51,
            // so each layer sorts apart from the menu background.
            var menuIconLayerDepth = LayerDepth - menuIconLayerDepthAlteration;

            const float decoratorLayerDepthAlteration = 0.001f;
            var decoratorLayerDepth = LayerDepth - decoratorLayerDepthAlteration;

            // Clearing the static list drops buttons left over from an earlier MenuBattle before
            // SetupAbilities refills it.
            UiList.Clear();
            var barTexture = game.Textures["UserMenuDecorator"];
            var modeDecorator = game.Textures["ModeIconDecorator"];
            // With its origin at the texture's bottom-left and its position at the screen's
            // bottom-left, the vertically flipped decorator sits in the bottom-left corner.
            var modeDecoratorOriginAlteration = new Vector2(0, modeDecorator.Height);
            var decoratorPosition = new Vector2(0, ResolutionCalculator.ScreenSize.Height);

            const SpriteEffects verticalFlipEffect = SpriteEffects.FlipVertically;
            var decorator = new SpriteObject(game, decoratorPosition, modeDecorator)
            {
                Origin = modeDecoratorOriginAlteration,
                EffectForSprite = verticalFlipEffect,
                LayerDepth = decoratorLayerDepth
            };
            game.GameObjects.Add(decorator);
            
            const SpriteEffects verticalAndHorizontalFlipEffect = SpriteEffects.FlipHorizontally | verticalFlipEffect;            
            // The second decorator is anchored by its bottom-right corner to the screen's
            // bottom-right and is flipped both ways to mirror the first.
            var decoratorPosition2 = new Vector2(ResolutionCalculator.ScreenSize.Width, ResolutionCalculator.ScreenSize.Height);
            var decorator2 = new SpriteObject(game, decoratorPosition2, modeDecorator)
            {
                Origin = new Vector2(modeDecorator.Width, modeDecorator.Height),
                EffectForSprite = verticalAndHorizontalFlipEffect,
                LayerDepth = decoratorLayerDepth
            };
            game.GameObjects.Add(decorator2);

            EscapeButton = UiContentGenerator.GenerateBackButton(game);
            // Centres the back button so that its unscaled texture touches the left and bottom
            // edges. For example, a 100×80 texture on a 720-high screen gives (50, 680).
            // SetScale(0.7) is applied only after this position is set.
            var escapeXposition = EscapeButton.SpriteTexture.Width / 2 + 0;
            var escapeYposition = ResolutionCalculator.ScreenSize.Height - EscapeButton.SpriteTexture.Height / 2 - 0;
            var escapeButtonPosition = new Vector2(escapeXposition, escapeYposition);
            EscapeButton.SetPosition(escapeButtonPosition);
            EscapeButton.LayerDepth = menuIconLayerDepth;
            EscapeButton.SetScale(0.7f);            

            var bagButtonTexture = game.Textures["BagButton"];
            // Mirrors the back button: the bag button is centred against the right and bottom
            // edges, using its unscaled size.
            var bagXposition = ResolutionCalculator.ScreenSize.Width - bagButtonTexture.Width / 2 - 0;
            var bagYposition = ResolutionCalculator.ScreenSize.Height - bagButtonTexture.Height / 2 - 0;
            var bagButtonPosition = new Vector2(bagXposition, bagYposition);
            BagButton = new ButtonObject(game, bagButtonPosition, bagButtonTexture) {LayerDepth = menuIconLayerDepth, ClickSound = game.SoundEffects["BagSound"]};
            BagButton.SetScale(0.7f);                        

            // Runs after LayerDepth is set, because SetupAbilities derives the ability bar's depth
            // from it and reads this menu's texture height.
            SetupAbilities(game, creature, menuIconLayerDepth, barTexture);

            var battleTimerScaleAlteration = new Vector2(0.5f, 0.3f);            
            // The timer is centred horizontally and shares the bag button's Y, so it sits on the
            // same bottom row.
            var battleTimerPosition = new Vector2(ResolutionCalculator.ScreenCentre.X, bagYposition);
            // The six-argument StatBar constructor does not call SetupInitialBar, so the timer's
            // strip width is first set by its own Update.
            var battleTimer = new StatBar(game, battleTimerPosition, barTexture, barTexture, creature, StatBar.BarType.BattleTimer);
            battleTimer.SetScale(battleTimerScaleAlteration);
            game.GameObjects.Add(battleTimer);
        }

        private void SetupAbilities(TelleraMainGame game, CreatureObject creature, float menuIconLayerDepth, Texture2D barTexture)
        {
            // Vertical position of the ability row: the top of a menu texture resting on the
            // screen bottom, plus 0.4 of its height. For example, screen 720 and texture 200 give
            // 720 − 200 + 80 = 600.
            var abilityXpositionAlteration = ResolutionCalculator.ScreenSize.Height - SpriteTexture.Height + SpriteTexture.Height / 2.5f;
            var abilityCentrePosition = new Vector2(ResolutionCalculator.ScreenCentre.X, abilityXpositionAlteration);
            CreatureAbilityList.Clear();
            const float barLayerDepthAlteration = 0.001f;

            // The bar is drawn 0.001 under the menu depth, between the menu at 0.51 and the icons
            // at 0.50.
            var abilityBar = new SpriteObject(game, abilityCentrePosition, barTexture) { LayerDepth = LayerDepth - barLayerDepthAlteration };
            abilityBar.SetColour(GameFramework.FrameworkContent.GameColours.Purple);
            abilityBar.SetScale(new Vector2(0.7f, 0.1f));
            game.GameObjects.Add(abilityBar);

            // Exactly three slots, each mapped to an equipment slot through
            // CreatureObject.IndexToEquipmentSlot.
            for (var i = 0; i < 3; i++)
            {
                const int abilityDisplacement = 130;
                ClickableObject button;
                // Slots are 130 px apart and centred on the screen: i = 0, 1, 2 give X offsets of
                // −130, 0 and +130.
                var abilityX = abilityCentrePosition.X - (abilityDisplacement);
                abilityX += abilityDisplacement * i;
                var abilityPosition = new Vector2(abilityX, abilityCentrePosition.Y);
                var equipmentSlot = CreatureObject.IndexToEquipmentSlot(i);
                ItemAbility ability;

                // An equipped ability is itself used as the button and gets enabled. An empty slot
                // gets an AbilityButton with a null texture, marked DisablePermanently so that
                // EnableButtons never turns it on.
                if (creature.EquippedAbilities.TryGetValue(equipmentSlot, out ability))
                {
                    button = ability;
                    button.EnableButton();
                }
                else
                {
                    button = new AbilityButton(game, abilityPosition, null, equipmentSlot) {DisablePermanently = true};
                }
                // Position and depth are set here for both cases, replacing wherever the equipped
                // ability was placed before.
                button.SetPosition(abilityPosition);
                button.LayerDepth = menuIconLayerDepth;
                CreatureAbilityList.Add(button);
                // Adding the button to UiList, and not to game.GameObjects, defers showing it
                // until ExplodeMenuItems reveals it.
                UiList.Add(button);
            }
        }

        private void ExplodeMenuItems(GameHost game, GameTime gameTime)
        {
            // Acts at most once per IntervalBetweenPopup. With three ability buttons, the sequence
            // needs four qualifying frames: one for each ability, then one for the back and bag
            // buttons together.
            if (_lastTimePopup + IntervalBetweenPopup < gameTime.TotalGameTime)
            {
                // If UiList is empty, the back and bag buttons appear on the first qualifying
                // frame.
                if (UiList.Any() && _menuTimer < UiList.Count)
                {
                    var menuObj = UiList.ElementAt(_menuTimer);
                    menuObj.ExplodeObject();
                    game.GameObjects.Add(menuObj);
                    _lastTimePopup = gameTime.TotalGameTime;
                    _menuTimer++;
                }
                else
                {
                    // Once every UiList entry is out, the back and bag buttons appear together.
                    // Resetting the index lets a later ShowMenu start again from the first entry.
                    EscapeButton.ExplodeObject();
                    game.GameObjects.Add(EscapeButton);
                    BagButton.ExplodeObject();
                    game.GameObjects.Add(BagButton);
                    _explodeMenuItems = false;
                    _menuTimer = 0;
                }
            }
        }

        public void EnableButtons()
        {
            // Only abilities that are currently disabled and not permanently disabled are touched.
            // Unlocked is set before EnableButton is called.
            foreach (var item in CreatureAbilityList.Where(item => !item.Enabled && !item.DisablePermanently))
            {
                item.Unlocked = true;
                item.EnableButton();
            }

            // The bag button has no permanent-disable check and is switched on its Enabled state
            // alone.
            if (!BagButton.Enabled)
            {
                BagButton.Unlocked = true;
                BagButton.EnableButton();
            }
        }

        public void DisableButtons()
        {
            // Mirror of EnableButtons: only enabled, non-permanent abilities are locked and
            // disabled.
            foreach (var item in CreatureAbilityList)
            {
                if (item.Enabled && !item.DisablePermanently)
                {
                    item.Unlocked = false;
                    item.DisableButton();
                }
            }

            if (BagButton.Enabled)
            {
                BagButton.Unlocked = false;
                BagButton.DisableButton();
            }
        }

        public void ShowMenu()
        {
            // Nothing is added here; Update drives the staged reveal on later frames.
            _explodeMenuItems = true;
        }

        public override void Update(GameTime gameTime)
        {
            // The reveal step runs before the base update each frame.
            if (_explodeMenuItems)
            {
                ExplodeMenuItems(CurrentGame, gameTime);
            }

            base.Update(gameTime);
        }
    }
}

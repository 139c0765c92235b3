/*
 * The main creature screen. Reset fades in from a white overlay, starts location tracking, records
 * this mode as the navigation origin and places the stored creature, with a shadow when alive or
 * flies when dead. It then adds the emotion and notification handlers, deploys poops and checks
 * for badge unlocks. A slide of exactly 21 points ending on the creature pets it. A tap on the
 * creature with no UI hit sets _tappedCreature, which MenuTapAction turns into a hit, or into a
 * death prompt if the creature is dead. Update checks for death every frame; when death is first
 * detected it plays a red fade and re-places the creature with the Dead animation. The gamepad
 * Back button exits the game.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkContent;
using Tellera.GameFramework.FrameworkManagers;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraHandlers;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Emotions;
using Tellera.TelleraCore.TelleraObjects.User;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxSingle;
using Tellera.TelleraCore.TelleraObjects.UI.Menus;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

#endregion

namespace Tellera.TelleraCore.TelleraModes
{
    public class ModeTellera : GameModeWithMenus
    {
        /// <summary>
        /// The same constant sets both the sprite scale and the start-position offset in
        /// SetupCreature, so changing it changes both.
        /// </summary>
        private const float CreatureScale = 1.7f;
        /// <summary>
        /// Set in TapSelection, used and cleared in MenuTapAction, and cleared at the start of
        /// every slide so a slide never counts as a hit.
        /// </summary>
        private bool _tappedCreature;

        public ModeTellera(TelleraMainGame game) : base(game)
        {
        }

        private static void GenerateFlies(TelleraMainGame game, Vector2 position, SpriteObject creature)
        {
            var flyCount = RandomNumberCalculator.RandomNext(1, 4);

            for (var i = 0; i < flyCount; i++)
            {
                // x offset
                var xOffset = RandomNumberCalculator.RandomNext(-100, 100);

                // y offset
                var yOffset = RandomNumberCalculator.RandomNext(0, 50);

                // Each fly gets its own random x offset from RandomNext(-100, 100) and y offset
                // from RandomNext(0, 50) around the given position.
                var flyPosition = position + new Vector2(xOffset, yOffset);

                // The fly's layer depth is set 0.01 below the creature's.
                var fly = new FlyObject(game, flyPosition)
                {
                    LayerDepth = creature.LayerDepth - 0.01f
                };
                game.GameObjects.Add(fly);
            }
        }

        private static void SetupCreature(TelleraMainGame game, CreatureObject creature)
        {
            creature.Scale = new Vector2(CreatureScale);
            creature.LayerDepth = GameLayers.CreatureLayerDepth;
            creature.Unpause();

            if (creature.IsDead)
            {
                creature.SetCreatureAnimation(CreatureObject.AnimationModes.Dead, false);
            }
            else
            {
                creature.SetCreatureAnimation(CreatureObject.AnimationModes.FrontIdle, true);
            }

            // This is where the start position is set up.
            var defaultCentreScreen = ResolutionCalculator.UsefulScreenCentre;

            // The offset is half the scaled frame, to the right and upward; for an 100x80 frame,
            // (100, -80) * 1.7 * 0.5 moves the creature by (85, -68) from the screen centre.
            var offsetPosition = defaultCentreScreen +
                                 (new Vector2(creature.FrameSize.X, -creature.FrameSize.Y) *
                                  CreatureScale*0.5f);

            // Eggs and foetuses skip the creature-specific idle adjustment.
            if (!creature.IsEgg && !creature.IsFoetus)
            {
                offsetPosition += creature.CreatureIdlePositionAlteration;
            }

            creature.SetupCreaturePosition(offsetPosition);

            // Flies are placed around the screen centre, not around the creature's offset
            // position.
            if (creature.IsDead)
            {
                GenerateFlies(game, defaultCentreScreen, creature);
            }

            creature.SetupCreatureCry();

            game.GameObjects.Add(creature);

            // Only a living creature gets a shadow; the shadow and the creature are linked to each
            // other through CreatureShadow.
            if (!creature.IsDead)
            {
                var shadow = new CreatureShadowObject(game, creature);
                game.GameObjects.Add(shadow);
                creature.CreatureShadow = shadow;
            }
        }

        private void SetupCreatureNotifications(TelleraMainGame game, CreatureObject creature)
        {
            creature.Notifications.ClearNotifications();
            // Old notifications are cleared and then spaced one second apart.
            creature.Notifications.IntervalBetweenNotifications = TimeSpan.FromMilliseconds(1000);

            var handlerCreatureEmotions = new HandlerCreatureEmotions(game, creature);
            GameObjects.Add(handlerCreatureEmotions);
        }

        /// <summary>
        /// Returns true if the touch hits any sprite, other than the creature, whose layer depth is
        /// below the creature's. Sprites at or above the creature's depth, and objects that are not
        /// sprites, are skipped.
        /// </summary>
        private bool CheckIfUiObjectIsPressed(TouchLocation touch)
        {
            // This checks if any objects besides the creature are pressed
            // There's no need to check menu icons because they will stay on top of other layers.

            foreach (var spriteObject in GameObjects)
            {
                var sprite = spriteObject as SpriteObject;

                if (sprite == null)
                {
                    continue;
                }
                if (sprite == DataManager.Creature)
                {
                    continue;
                }
                
                if (sprite.LayerDepth >= DataManager.Creature.LayerDepth)
                {
                    continue;
                }

                if (sprite.IsPointInObject(touch.Position))
                {
                    return true;
                }
            }

            return false;
        }

        private void CheckIfCreatureIsDead(TelleraMainGame game)
        {
            if (!DataManager.Creature.IsDead)
            {
                return;
            }

            // An animation mode other than Dead means the death has only just been detected;
            // SetupCreature then applies the Dead animation.
            if (DataManager.Creature.AnimationMode != CreatureObject.AnimationModes.Dead)
            {
                var fade = new FaderObject(game, GameColours.Red, 0, 1);
                game.GameObjects.Add(fade);
                fade.FadeOutAndDestroyObject();

                SoundEffectGenerator.PlayEvolveSoundEffect();
                DataManager.Creature.ShowCreatureMurder();
                SetupCreature(game, DataManager.Creature);
            }

            // These DataManager checks run on every frame while the creature is dead.
            DataManager.CheckIfCreatureIsDead(game);
            DataManager.CheckIfUserHasEgg(TelleraGame);
        }

        private static void PetCreature()
        {
            // Increase the creature's attention
            var originalAttention = DataManager.Creature.Attention.GetValue();
            DataManager.Creature.Attention.IncreaseStat(1);
            var newAttention = DataManager.Creature.Attention.GetValue();

            // Play a happy cry if the attention went up.
            if (originalAttention < newAttention)
            {
                DataManager.Creature.PlayCry();
                UserStats.TimesCreaturePet++;
                DataManager.SaveFile();
                return;
            }

            // If not...
            DataManager.Creature.PlayUnhappyCry();
            DataManager.Creature.AttackAnimation();
        }

        private static void HitCreature()
        {
            // This will deduct health from the creature if they are hit.
            DataManager.Creature.Hp.DecreaseStatByPercentage(0.10f);
            DataManager.Creature.Discipline.IncreaseStat(5);

            // Also decrease affection
            DataManager.Creature.Affection.DecreaseStat(1);

            DataManager.Creature.ShowCreatureHit(50, false);
            DataManager.Creature.PlayUnhappyCry();
        }

        #region Overrides

        protected override void SlideAction(List<Vector2> touchList)
        {
            _tappedCreature = false;

            if (DataManager.Creature.IsDead)
            {
                return;
            }

            // This will pet the creature.
            if (touchList.Count == 21)
            {
                if (DataManager.Creature.IsPointInObject(touchList.Last()))
                {
                    PetCreature();
                }
            }
        }

        protected override void TapSelection(TouchCollection tc)
        {
            // While the game is paused, base.TapSelection is skipped, so no MenuTapAction follows.
            if (GameActionManager.GamePaused)
            {
                return;
            }

            // This will find out if anything is tapped.

            var uiObjectIsPressed = false;

            //This will loop through the taps
            foreach (var t in tc)
            {
                // Both flags are overwritten for each touch, and the loop stops at the first touch
                // that hits either, so the flags describe that touch.
                _tappedCreature = DataManager.Creature.IsPointInObject(t.Position);
                uiObjectIsPressed = CheckIfUiObjectIsPressed(t);

                if (_tappedCreature || uiObjectIsPressed)
                {
                    break;
                }
            }

            // A UI hit cancels the creature tap even when the same touch also covers the creature.
            if (uiObjectIsPressed)
            {
                _tappedCreature = false;
            }

            base.TapSelection(tc);
        }

        protected override void MenuTapAction()
        {
            // This will hit the creature if tapped.
            if (!_tappedCreature)
            {
                return;
            }

            if (DataManager.Creature.IsDead)
            {
                // Tapping a dead creature shows the death prompt instead of hitting it.
                NotificationManager.ShowDeathNotificationWithPrompt(TelleraGame, DataManager.Creature);
            }
            else
            {
                HitCreature();
            }

            // Clearing the flag makes one tap count as one hit.
            _tappedCreature = false;
            base.MenuTapAction();
        }

        public override void Activate()
        {
            base.Activate();
            Reset();
        }

        public override void Reset()
        {
            base.Reset();

            // Reset the background
            var transitionOverlay = new FaderObject(TelleraGame, Color.White, 1, 1) {LayerDepth = 0.221f};
            TelleraGame.GameObjects.Add(transitionOverlay);
            
            BackgroundManager.ShowTelleraBackground(TelleraGame);
            // The menu area covers the whole screen size.
            MenuRectangle = ResolutionCalculator.ScreenSize;

            TelleraGame.GameLocation.StartLocation();

            // Records this mode as the current navigation origin.
            NavigationManager.SetOrigin(NavigationManager.NavigationLocations.ModeTellera);

            // Start up the notifications manager
            var handlerGameNotifications = new HandlerGameNotifications(TelleraGame,
                NotificationManager.NotifcationTypes.Game);
            TelleraGame.GameObjects.Add(handlerGameNotifications);

            // Generate the creature
            SetupCreature(TelleraGame, DataManager.Creature);
            SetupCreatureNotifications(TelleraGame, DataManager.Creature);

            // Make the creature move about
            var menuTellera = new MenuTellera(TelleraGame);
            GameObjects.Add(menuTellera);

            PoopManager.DeployPoops(TelleraGame, DataManager.Creature);

            //Confirm if the user deserves a badge
            BadgeManager.CheckUserForBadgeUnlock(TelleraGame, DataManager.User);

            transitionOverlay.FadeOutAndDestroyObject();
        }

        public override void Update(GameTime gameTime)
        {
            // The death check runs before the poop check and before objects are updated in this
            // frame.
            CheckIfCreatureIsDead(TelleraGame);
            PoopManager.CheckForNewPoops(TelleraGame, DataManager.Creature);

            // On this screen, Back exits the game entirely instead of navigating.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                // This is for Android Users.
                CurrentGame.Exit();
            }

            TelleraGame.UpdateAll(gameTime);
            base.Update(gameTime);
        }

        #endregion
    }
}

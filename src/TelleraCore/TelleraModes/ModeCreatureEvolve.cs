/*
 * Runs the creature's evolution scene, choosing between an exploding-foetus animation and a
 * hatching-egg animation by whether the creature's level is above StatManager.FoetusMaxLevel.
 * Reset builds every piece up front: two background shines, the finished alert box and a paused,
 * pulsing animated sprite with the matching cry. Update then works in two phases. While
 * _delayAnimation is set, DelayAnimation counts elapsed time to 3000 ms and then starts the sprite
 * with the cry and evolve sound. After that, CheckAnimation waits for the sprite to report its
 * loop complete before adding a purple fader, pausing the game and showing the stored alert box.
 */
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkContent;
using Tellera.GameFramework.FrameworkManagers;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraHandlers;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.UI;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraModes
{
    public class ModeCreatureEvolve : GameModeTellera
    {
        // Sprites
        private AnimatedSpriteObject _animatedSpriteObject;
        /// <summary>
        /// Loaded from the foetus or egg key to match the chosen animation; DelayAnimation plays it
        /// through a null-conditional call.
        /// </summary>
        private SoundEffect _creatureCry;

        // Notification
        private static UiBox _notification;

        // Timers
        private bool _checkAnimation;
        /// <summary>
        /// Set by both setup methods and cleared once the delay fires; Update calls DelayAnimation
        /// only while it is true.
        /// </summary>
        private bool _delayAnimation;
        /// <summary>
        /// Milliseconds added up while the sprite is paused; set back to 0 when it reaches
        /// AnimationDelayTick.
        /// </summary>
        private int _animationDelayTimer;
        /// <summary>
        /// 3000 ms, so the sprite sits still for three seconds before it plays.
        /// </summary>
        private const int AnimationDelayTick = 3000;

        // Sprite Constants
        public const string CrackingSpriteSheet = "EggCracking";
        public const string FoetusSpriteSheet = "FoetusExplode";

        // Hatching Constants
        private readonly Point _hatchingFrameSize = new Point(892, 400);
        /// <summary>
        /// A 1 by 4 grid gives four hatching frames of 892 by 400 each.
        /// </summary>
        private readonly Point _hatchingFrameNumber = new Point(1, 4);

        // Exploding Constants
        private readonly Point _explodingFrameSize = new Point(760, 400);
        /// <summary>
        /// A 3 by 5 grid gives fifteen exploding frames of 760 by 400 each.
        /// </summary>
        private readonly Point _explodingFrameNumber = new Point(3, 5);

        public ModeCreatureEvolve(TelleraMainGame game)
            : base(game)
        {
        }

        private void SetupEvolution(TelleraMainGame game, bool foetusEvolve)
        {
            if (foetusEvolve)
            {
                _creatureCry = ContentLoader.GetCreatureCry(TelleraGame, CreatureObject.FoetusKey);
                SetupExplodingFoetus(game);
            }
            else
            {
                _creatureCry = ContentLoader.GetCreatureCry(TelleraGame, CreatureObject.EggKey);
                SetupHatchingEgg(game);
            }

            _checkAnimation = true;
        }

        private void SetupHatchingEgg(TelleraMainGame game)
        {
            var hatchTexture = ContentLoader.GetEvolutionTexture(game, CrackingSpriteSheet);
            _animatedSpriteObject = new AnimatedSpriteObject(game, ResolutionCalculator.ScreenCentre, hatchTexture, _hatchingFrameSize, _hatchingFrameNumber)
            {
                LayerDepth = 0.5f,
                LoopAnimation = false,
                SpriteColour = DataManager.Creature.SpriteColour
            };
            // The egg starts paused, pulsing in place, until DelayAnimation unpauses it.
            _animatedSpriteObject.Pause();
            _animatedSpriteObject.Pulse = true;
            game.GameObjects.Add(_animatedSpriteObject);

            _delayAnimation = true;
            _checkAnimation = true;
        }


        private void SetupExplodingFoetus(TelleraMainGame game)
        {
            var foetusTexture = ContentLoader.GetEvolutionTexture(game, FoetusSpriteSheet);
            // The foetus sits 50 units above the screen centre and is scaled to 1.2 at the next
            // step.
            _animatedSpriteObject = new AnimatedSpriteObject(game, ResolutionCalculator.ScreenCentre - new Vector2(0, 50), foetusTexture, _explodingFrameSize, _explodingFrameNumber)
            {
                LayerDepth = 0.5f,
                LoopAnimation = false,
                SpriteColour = DataManager.Creature.SpriteColour
            };
            _animatedSpriteObject.SetScale(new Vector2(1.2f));
            _animatedSpriteObject.Pulse = true;
            game.GameObjects.Add(_animatedSpriteObject);
            // Here the pause comes after the sprite is added, where the egg pauses it first;
            // either way it is paused before the next Update.
            _animatedSpriteObject.Pause();

            _delayAnimation = true;
            _checkAnimation = true;
        }

        private void ShowShiningLight(TelleraMainGame game)
        {
            var faderObject = new FaderObject(TelleraGame, GameColours.Purple, 0.5f);
            faderObject.FadeInObject();
            game.GameObjects.Add(faderObject);
        }

        private void DoneEvolvingNotification(TelleraMainGame game)
        {
            // The game is paused before the alert box is added, so the alert appears over a paused
            // scene.
            GameActionManager.PauseGame();
            game.GameObjects.Add(_notification);
        }

        private void CheckAnimation(TelleraMainGame game)
        {
            // Returns while nothing is set up, or after the end of the animation has already been
            // handled.
            if (_animatedSpriteObject == null || !_checkAnimation)
                return;

            // Polled every frame; once the loop is complete, the fader and alert are added once
            // and the flag is cleared.
            if (!_animatedSpriteObject.AnimationLoopComplete)
                return;

            ShowShiningLight(game);

            DoneEvolvingNotification(game);

            _checkAnimation = false;
        }

        /// <summary>
        /// Has no null check on the sprite and relies on SetupEvolution having created it, which
        /// holds because only that setup sets _delayAnimation.
        /// </summary>
        public void DelayAnimation(TelleraMainGame game, GameTime gameTime)
        {
            if (!_animatedSpriteObject.IsPaused)
                return;

            // Milliseconds is the millisecond part of the frame's TimeSpan; at 60 fps each frame
            // adds about 16, so about 188 frames reach 3000.
            _animationDelayTimer += gameTime.ElapsedGameTime.Milliseconds;

            if (_animationDelayTimer < AnimationDelayTick)
                return;


            _animationDelayTimer = 0;
            _animatedSpriteObject.Unpause();
            // XNA's Play takes volume, pitch and pan: full volume, pitch raised by 0.8 and
            // centred.
            _creatureCry?.Play(1f, 0.8f, 0f);

            SoundEffectGenerator.PlayEvolveSoundEffect();

            // Pulsing stops as the animation begins, and clearing the flag stops Update from
            // calling this method again.
            _animatedSpriteObject.Pulse = false;
            _delayAnimation = false;
        }   

        /// <summary>
        /// With BackToFront sorting, the shine at 0.61 draws behind the one at 0.6, and the
        /// evolving sprite at 0.5 draws in front of both; the second shine spins the other way.
        /// </summary>
        private static void SetupShine(TelleraMainGame game)
        {
            var shine1 = new BackgroundShine(game, ResolutionCalculator.ScreenCentre)
            {
                LayerDepth = 0.6f
            };
            shine1.FadeInObject();

            var shine2 = new BackgroundShine(game, ResolutionCalculator.ScreenCentre)
            {
                LayerDepth = 0.61f
            };
            shine2.FadeInObject();
            shine2.ReverseRotation();

            game.GameObjects.Add(shine1);
            game.GameObjects.Add(shine2);
        }

        /// <summary>
        /// The foetus path gives "Exploded!" with "A" plus the species and "crawled out". The egg
        /// path gives "Hatched!" with the creature's name and "becomes a" plus the species. The box
        /// is built with NavigationLocations.ModeTellera and plays creature.Cry.
        /// </summary>
        private static void SetupNotification(
            TelleraMainGame game, 
            CreatureObject creature,
            bool foetusEvolve)
        {
            string title;
            string description;
            string subDescription;

            if (foetusEvolve)
            {
                title = "Exploded!";
                description = $"A {creature.Species}";
                subDescription = "crawled out";
            }
            else
            {
                title = "Hatched!";
                description = creature.Name;
                subDescription = $"becomes a {creature.Species}";
            }

            _notification =
                new AlertBoxNavigationForce(game, description, title, NavigationManager.NavigationLocations.ModeTellera)
                {
                    BoxSound = creature.Cry
                };
            _notification.ShowBackgroundShine(GameColours.LightPurple);

            if (!string.IsNullOrEmpty(subDescription))
                _notification.SubDescription = subDescription;

            _notification.ShowCreatureIcon(creature);
        }

        public override void Reset()
        {
            base.Reset();

            _checkAnimation = false;
            _delayAnimation = false;

            DataManager.ShownLvlUpAnimation = true;
            // For example, a level one above FoetusMaxLevel takes the foetus path, while a level
            // equal to it hatches an egg.
            var foetusEvolve = DataManager.Creature.Level > StatManager.FoetusMaxLevel;

            // The white fader is added before the scene is built, and FadeOutAndDestroyObject is
            // called on it only at the end of Reset.
            var fadeIn = new FaderObject(TelleraGame, Color.White, 0, 1f);
            TelleraGame.GameObjects.Add(fadeIn);

            // Must run before SetupNotification, which copies creature.Cry into the alert box's
            // BoxSound.
            DataManager.Creature.SetupCreatureCry();
            SetupShine(TelleraGame);
            SetupNotification(TelleraGame, DataManager.Creature, foetusEvolve);
            SetupEvolution(TelleraGame, foetusEvolve);

            fadeIn.FadeOutAndDestroyObject();
        }

        public override void Activate()
        {
            // Reset runs before base.Activate, so the scene exists when activation completes.
            Reset();
            base.Activate();
        }

        public override void Deactivate()
        {
            ContentLoader.UnloadCreatures(TelleraGame);
            base.Deactivate();
        }

        public override void Update(GameTime gameTime)
        {
            // The delay is handled before CheckAnimation, whose guard keeps it idle until the
            // animation has been started and finished.
            if (_delayAnimation)
                DelayAnimation(TelleraGame, gameTime);

            CheckAnimation(TelleraGame);

            TelleraGame.UpdateAll(gameTime);
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // The screen is cleared to purple, then sprites and text share one batch sorted
            // BackToFront, with alpha blending and the resolution transform.
            TelleraGame.GraphicsDevice.Clear(GameColours.Purple);

            TelleraGame.Sprites.Begin(
                SpriteSortMode.BackToFront,
                BlendState.AlphaBlend, null, null, null, null,
                ResolutionCalculator.GetTransformationMatrix());

            TelleraGame.DrawSprites(gameTime, TelleraGame.Sprites);
            TelleraGame.DrawText(gameTime, TelleraGame.Sprites);

            TelleraGame.Sprites.End();
        }
    }
}

/*
 * Animates a sprite as a swaying, breathing tentacle: each Update rotates it back and forth around
 * its starting angle and stretches ScaleY up and down. Its origin is the bottom centre raised by
 * the screen padding, so it pivots near its base. The sway rate and breathing step are randomised
 * per instance, so several tentacles drift out of step with each other.
 */
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.SpriteObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.UI
{
    public class TentacleObject : SpriteObject
    {
        internal const float MaxAngle = 0.10471976f; //6 degrees in radians.

        private const float AlterAngleMin = 0.0002f;
        private const float AlterAngleMax = 0.0005f;
        public float AlterAngleRate;
        private bool _addValueToAngle;
        private const float AlterScaleMax = 0.0003f;
        public float AlterScaleValue = AlterScaleMax;
        private int _scaleTimer;
        private const int ScaleTick = 500;
        private bool _breatheIn;


        private float _initialAngle;

        public TentacleObject(TelleraMainGame game, Vector2 position, Texture2D texture)
            : base(game, position, texture)
        {
            Origin = new Vector2(texture.Width / 2f, texture.Height - ResolutionCalculator.ScreenPadding);

            // Setting InitialAngle also sets Angle, so the tentacle starts at the centre of its
            // sway range.
            InitialAngle = 0.31415927f;

            AlterAngleRate = RandomNumberCalculator.RandomNext(AlterAngleMin, AlterAngleMax);

            // The step is 0.0003 plus a random offset within ±0.0003, so it ends up roughly
            // between 0 and 0.0006.
            AlterScaleValue += RandomNumberCalculator.RandomNext(-AlterScaleMax, AlterScaleMax);

            RandomizePulseTick();
        }

        public float InitialAngle
        {
            get { return _initialAngle; }
            set { Angle = _initialAngle = value; }
        }

        /// <summary>
        /// Angle may pass a bound by up to one step before the direction flips, so the sway covers
        /// about InitialAngle ± MaxAngle. The sway starts downward because _addValueToAngle begins
        /// false.
        /// </summary>
        private void MoveTentacle()
        {
            if (_addValueToAngle)
            {
                Angle += AlterAngleRate;

                if (Angle > InitialAngle + MaxAngle)
                {
                    _addValueToAngle = false;
                }
            }
            else
            {
                Angle -= AlterAngleRate;

                if (Angle < InitialAngle - MaxAngle)
                {
                    _addValueToAngle = true;
                }

            }
        }

        private void BreatheTentacle()
        {
            // _scaleTimer climbs by one per call until it exceeds ScaleTick, then falls back to
            // zero. ScaleY shrinks on the way up and grows by the same step on the way down, so
            // each cycle returns close to the starting scale.
            if (_scaleTimer > ScaleTick)
            {
                _breatheIn = false;
            }
            if (_scaleTimer <= 0)
            {
                _breatheIn = true;
            }

            if (_breatheIn)
            {
                _scaleTimer += 1;
                ScaleY -= AlterScaleValue;
            }
            else
            {
                _scaleTimer -= 1;
                ScaleY += AlterScaleValue;
            }
        }

        public override void Update(GameTime gameTime)
        {
            MoveTentacle();
            BreatheTentacle();

            base.Update(gameTime);
        }
    }
}

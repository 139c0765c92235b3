/*
 * A small animated fly swarm sprite cut from the Flies sheet, a 2 by 3 grid of 100 by 58 frames,
 * and given a random size, facing, pulse timing and starting frame.
 */
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.SpriteObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.Emotions
{
    public class FlyObject : AnimatedSpriteObject
    {
        #region Fields
        private readonly static Point FliesFrameSize = new Point(100, 58);
        private readonly static Point FliesFrameNumber = new Point(2, 3);
        private const string FliesSpritesheet = "Flies";
        #endregion

        #region Constructors

        public FlyObject(GameHost game, Vector2 position) : base(game, position,game.Textures[FliesSpritesheet], FliesFrameSize, FliesFrameNumber)
        {
            var scale = RandomNumberCalculator.RandomNext(0.5f, 1.1f);
            SetScale(new Vector2(scale));
            if (RandomNumberCalculator.RandomBool())
            {
                EffectForSprite = SpriteEffects.FlipHorizontally;
            }

            PulseTick = RandomNumberCalculator.RandomNext(2000, 3000);
            Pulse = true;
            // Starting on a random frame, together with the random pulse tick, keeps flies created
            // together from moving in step.
            RandomInitialFrame();
        }

        #endregion
    }
}

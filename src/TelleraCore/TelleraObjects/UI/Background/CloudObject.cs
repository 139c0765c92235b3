/*
 * Background cloud sprite that drifts right at its own speed. The constructor randomises speed,
 * scale and starting position. UpdateCloudPosition then adds MovementRate to X on each call.
 * Nothing here wraps or removes a cloud that has drifted away.
 */
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.SpriteObjects;
using Microsoft.Xna.Framework;

namespace Tellera.TelleraCore.TelleraObjects.UI.Background
{
    public class CloudObject : SpriteObject
    {
        const string CloudKey = "BgCloud";

        /// <summary>
        /// Base horizontal step per update call. RandomiseMovementRate adds between 0 and 0.4, so
        /// clouds move at roughly 0.1 to 0.5 per call.
        /// </summary>
        public float MovementRate = 0.1f;

        public CloudObject(TelleraMainGame game, float basePositionY, bool initialLoad) : base(game, Vector2.Zero, game.Textures[CloudKey])
        {
            RandomiseMovementRate();
            RandomiseScale();

            RandomisePosition(basePositionY, initialLoad);
        }

        private void RandomiseScale()
        {
            // Each cloud is drawn between 0.75 and 1.2 times its texture size, which varies the
            // sizes in the sky.
            float randomScale = RandomNumberCalculator.RandomNext(0.75f, 1.2f);

            SetScale(randomScale);
        }

        private void RandomiseMovementRate()
        {
            float randomAdjustment = RandomNumberCalculator.RandomNext(0f, 0.4f);
            MovementRate += randomAdjustment;
        }

        private void RandomisePosition(float basePositionY, bool initialLoad)
        {
            // Clouds spawned after load start at x = -250, left of the screen's left edge, and
            // drift in.
            int positionX = -250;
            float positionY = basePositionY;

            //decrease base position y by some random amount
            int randomPositionAdjustRange = ResolutionCalculator.ScreenSize.Height/8;

            // Example: on a 720-high screen the range is 90, so the cloud sits up to 90 above
            // basePositionY.
            int randomVerticalPositionAdjustment = RandomNumberCalculator.RandomNext(0, randomPositionAdjustRange);

            positionY -= randomVerticalPositionAdjustment;

            // Clouds present at load are instead spread within a quarter screen width either side
            // of centre. Example: a 1280-wide screen gives randomMax 320, so X falls between 320
            // and 960.
            if (initialLoad)
            {
                //get random max value
                int randomMax = ResolutionCalculator.ScreenSize.Width/4;

                int randomPositionX = RandomNumberCalculator.RandomNext(-randomMax, randomMax);

                //adjust the cloud position to initial centre screen
                positionX = System.Convert.ToInt32(ResolutionCalculator.ScreenCentre.X + randomPositionX);
            }

            SetPosition(new Vector2(positionX, positionY));
        }

        public void UpdateCloudPosition()
        {
            Vector2 newPosition = Position + new Vector2(MovementRate, 0);

            SetPosition(newPosition);
        }
    }
}

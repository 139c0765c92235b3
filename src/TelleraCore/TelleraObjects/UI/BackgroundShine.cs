using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkContent;
using Tellera.GameFramework.SpriteObjects;
using Microsoft.Xna.Framework;

namespace Tellera.TelleraCore.TelleraObjects.UI
{
    /// <summary>
    /// Shine drawn at double scale that spins steadily in one direction, which ReverseRotation
    /// flips.
    /// </summary>
    internal class BackgroundShine : SpriteObject
    {
        private const string ShineTexture = "BackgroundShine"; //this has to be a key name that we can use quicky for a texture that's gonna be called a lot.

        private bool _rotation; //true is O->360, false is O<-360

        /// <summary>
        /// Radians added or removed per Update call, so speed depends on frame rate.
        /// </summary>
        private const float RotationRate = 0.01f;

        public BackgroundShine(GameHost game, Vector2 position, Color colour) 
            : base(game, position, game.Textures[ShineTexture], colour)
        {
            SetScale(new Vector2(2));
        }

        public BackgroundShine(GameHost game, Vector2 position)
            : this(game, position, GameColours.Yellow)
        {

        }

        public void ReverseRotation()
        {
            _rotation = !_rotation;
        }

        public override void Update(GameTime gameTime)
        {
            if (_rotation)
                Angle -= RotationRate;
            else
                Angle += RotationRate;

            base.Update(gameTime);
        }

    }
}

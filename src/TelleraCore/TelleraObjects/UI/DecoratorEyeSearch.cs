/*
 * An animated search-eye decorator on the EyeSearch texture, built with two fixed Point arguments
 * passed to the base. It pulses each frame before the base animation update runs.
 */
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.SpriteObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.UI
{
    public class DecoratorEyeSearch : AnimatedSpriteObject
    {
        private const string TextureName = "EyeSearch";

        public DecoratorEyeSearch(GameHost game, Vector2 position)
            : base(game, position, game.Textures[TextureName], new Point(100, 100), new Point(4, 2))
        {
        }

        public override void Update(GameTime gameTime)
        {
            PulseObject(gameTime);
            base.Update(gameTime);
        }
    }
}

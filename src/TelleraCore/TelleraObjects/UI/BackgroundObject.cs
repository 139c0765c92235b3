/*
 * Draws one texture stretched over the whole screen. The constructor builds a destination
 * rectangle the size of ResolutionCalculator.ScreenSize and a source rectangle covering the full
 * texture, and Draw passes both to the sprite batch each frame.
 */
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.UI
{
    public class BackgroundObject : SpriteObject
    {
        private readonly Texture2D _texture;

        private readonly Rectangle _backgroundRect;
        private readonly Rectangle _sourceRect;

        public BackgroundObject(TelleraMainGame game, Texture2D texture)
            : base(game)
        {
            _texture = texture;
            _backgroundRect = new Rectangle(0, 0, ResolutionCalculator.ScreenSize.Width, ResolutionCalculator.ScreenSize.Height);
            _sourceRect = new Rectangle(0, 0, texture.Width, texture.Height);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Both rectangles are captured once in the constructor, so a later change to
            // ScreenSize does not resize this background.
            spriteBatch.Draw(_texture, _backgroundRect, _sourceRect, Color.White, 0f, Vector2.Zero, SpriteEffects.None, 1f);
        }
    }
}

/*
 * Draws one texture stretched over the whole screen, tinted with a colour and faded by the
 * sprite's opacity, at the fader layer depth. Both opacity values are kept from construction, so
 * FadeInObject can replay the fade from the starting opacity to the target one. The Fader texture
 * must already be in the host's texture dictionary, or the constructor throws.
 */
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkContent;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.GameFramework.SpriteObjects
{
    /// <summary>
    /// A full-screen wash of one colour. It starts at initialAmount opacity; FadeInObject takes it
    /// to fadeAmount.
    /// </summary>
    public class FaderObject : SpriteObject
    {
        private const string FaderTexture = "Fader";

        private readonly float _fadeAmount;
        private readonly float _initialAmount;

        public FaderObject(GameHost game, Color colour)
            : this(game, colour, 1f)
        {
        }

        public FaderObject(GameHost game, Color colour, float fadeAmount)
            : this(game, colour, fadeAmount, 0f)
        {
        }

        public FaderObject(GameHost game, Color colour, float fadeAmount, float initialAmount)
            : base(game, Vector2.Zero, game.Textures[FaderTexture], colour)
        {
            _fadeAmount = fadeAmount;
            _initialAmount = initialAmount;
            SetOpacity(initialAmount);
            LayerDepth = GameLayers.FaderDepth;
        }

        public override void FadeInObject()
        {
            FadeInObject(_initialAmount, _fadeAmount);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Stretched to ResolutionCalculator.ScreenSize rather than drawn at the texture's own
            // size, so Position, Scale, Angle and Origin are not used.
            spriteBatch.Draw(SpriteTexture, ResolutionCalculator.ScreenSize, null, SpriteColour * SpriteOpacity, 0f, Vector2.Zero, SpriteEffects.None, LayerDepth);
        }
    }
}

/*
 * UI sprite that layers an optional decorator backdrop, an icon and a caption over the base
 * sprite, all drawn at its Position and scaled with its Scale. Setting SpriteDecorator or
 * SpriteIcon caches that texture's full rectangle and centre origin for Draw. SetText and
 * SetTextIcon store the font, text and a base text scale that TextScale multiplies by the current
 * Scale. Pulse, explode and collapse therefore resize every layer together.
 */
using Tellera.GameFramework.FrameworkCalculators;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Color = Microsoft.Xna.Framework.Color;

namespace Tellera.GameFramework.SpriteObjects
{
    public class UiSpriteObject : SpriteObject
    {
        public UiSpriteObject(GameHost game)
            : base(game)
        {
        }

        public UiSpriteObject(GameHost game, Vector2 position)
            : base(game, position)
        {
        }

        public UiSpriteObject(GameHost game, Vector2 position, Texture2D texture)
            : base(game, position, texture)
        {
        }

        public UiSpriteObject(GameHost game, Vector2 position, Texture2D texture, Color color)
            : base(game, position, texture, color)
        {
        }

        protected string UiText;
        private SpriteFont _textFont;
        private Vector2 _textScale;

        private Vector2 SpriteScale
        {
            // The icon follows pulse and explode scaling, adjusted by SpriteIconScaleAlteration.
            // Scale 1.2 with alteration 0.5 gives 0.6.
            get { return Scale * new Vector2(SpriteIconScaleAlteration); }
        }

        public Vector2 TextScale
        {
            // The getter returns the product but the setter stores the raw value. Setting 0.8 at
            // Scale 2 reads back as 1.6.
            get { return Scale*_textScale; }
            set { _textScale = value; }
        }

        private Vector2 _textPosition = new Vector2(0f, 0f);

        public Texture2D SpriteIcon
        {
            get { return _spriteIcon; }
            set 
            {
                _spriteIcon = value;
                // Assigning null leaves the previous cached origin and rectangle in place. Draw
                // skips a null icon anyway.
                if (_spriteIcon == null) return;
                _spriteIconOrigin   = TextureCalculator.GetOrigin(_spriteIcon, TextureCalculator.Origin.Centre);
                _spriteIconRectangle = TextureCalculator.TextureRectangle(_spriteIcon);
            }
        }

        private Texture2D _spriteIcon;
        private Vector2 _spriteIconOrigin;
        private Rectangle _spriteIconRectangle;

        public void SetText(string text, SpriteFont font)
        {
            _textFont               = font;
            // Plain captions start at 0.8 times the sprite scale. Text icons use 1.5.
            _textScale              = new Vector2(0.8f);
            UiText                  = text;
        }

        public void SetTextIcon(string text, SpriteFont font)
        {
            _textFont               = font;
            _textScale              = new Vector2(1.5f);
            UiText                  = text;
        }

        internal Color SpriteIconColourTarget    = Color.White;
        internal Color SpriteIconColour          = Color.White;

        internal Color TextIconColourTarget      = Color.White;
        internal Color TextIconColour            = Color.White;

        public Vector2 TextPosition
        {
            // The stored offset is scaled with the sprite. An offset of (0,20) at Scale 0.5 puts
            // the text 10 pixels below Position.
            get { return Position + (_textPosition * Scale); }
            set { _textPosition = value; }
        }

        public Texture2D SpriteDecorator
        {
            get { return _spriteDecorator; }
            set 
            {
                _spriteDecorator = value;
                if (_spriteDecorator == null) return;
                _spriteDecoratorRectangle = new Rectangle(0, 0, _spriteDecorator.Width, _spriteDecorator.Height);
                _spriteDecoratorOrigin    = TextureCalculator.GetOrigin(_spriteDecorator, TextureCalculator.Origin.Centre);
            }
        }

        public float SpriteIconScaleAlteration = 1f;
        public const float BadgeOpacity        = 1f;

        internal Color SpriteDecoratorColour   = Color.White;
        private Texture2D _spriteDecorator;
        private Rectangle _spriteDecoratorRectangle;
        private Vector2 _spriteDecoratorOrigin;

        public UiSpriteObject ShallowCopy()
        {
            // Field values are copied, so the copy shares the same textures, font and text. It
            // also copies the base sprite's animation and destroy flags.
            return (UiSpriteObject)MemberwiseClone();
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The backdrop, icon and caption use their own colours, unaffected by SpriteOpacity,
            // so only the base sprite fades. Each lies in front of the one before it.
            if (SpriteDecorator != null)
            {
                spriteBatch.Draw(SpriteDecorator, Position, _spriteDecoratorRectangle, SpriteDecoratorColour, 0f, _spriteDecoratorOrigin, Scale, EffectForSprite, LayerDepth - 0.001f);
            }
            if (SpriteIcon != null)
            {
                // Rotation is 0 and no sprite effect is used here, so the icon, unlike the
                // decorator, neither rotates with Angle nor flips with EffectForSprite.
                spriteBatch.Draw(SpriteIcon, Position, _spriteIconRectangle, SpriteIconColour, 0f, _spriteIconOrigin, SpriteScale, SpriteEffects.None, LayerDepth - 0.0015f);
            }
            if(UiText != null)
            {
                // TextCentre gives the origin, so the caption is centred on TextPosition.
                spriteBatch.DrawString(_textFont, UiText, TextPosition, TextIconColour, 0f, TextureCalculator.TextCentre(_textFont, UiText), TextScale, SpriteEffects.None, LayerDepth - 0.002f);
            }
            // Drawn last. When SpriteTexture is null the base draw returns early, yet the layers
            // above are still drawn.
            base.Draw(gameTime, spriteBatch);
        }
    }
}

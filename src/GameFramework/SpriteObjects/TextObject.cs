/*
 * Draws a string in a sprite font, anchored to its position by a horizontal and a vertical
 * alignment. Setting Text measures the string and sets Origin to the alignment offsets, and both
 * drawing and the bounding box use that Origin. Font and the alignments must therefore be set
 * before Text, and changing them later does not move the origin until Text is set again.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.GameFramework.SpriteObjects
{
    /// <summary>
    /// A line of text drawn in a sprite font. The alignments place the text's left edge, centre or
    /// right edge (top, middle or bottom) on its position.
    /// </summary>
    public class TextObject : SpriteObject
    {
        public enum TextAlignment
        {
            Near, Center, Far
        }

        private string _text;

        public TextObject(GameHost game, SpriteFont font, Vector2 position, string text, TextAlignment horizontalAlignment, TextAlignment verticalAlignment)
            : base(game, position)
        {
            Font = font;
            HorizontalAlignment = horizontalAlignment;
            VerticalAlignment = verticalAlignment;
            Text = text;
        }

        public TextObject(GameHost game, SpriteFont font, Vector2 position, string text, TextAlignment horizontalAlignment, TextAlignment verticalAlignment, Vector2 scale)
            : this(game, font, position, text, horizontalAlignment, verticalAlignment)
        {
            SetScale(scale);
        }

        public SpriteFont Font { get; set; }

        public TextAlignment HorizontalAlignment { get; set; }

        public TextAlignment VerticalAlignment { get; set; }

        /// <summary>
        /// Setting the text moves the origin so that the alignment still holds.
        /// </summary>
        public string Text
        {
            get { return _text; }
            set
            {
                // Null becomes an empty string, so measuring and drawing always receive a string.
                _text = value ?? "";
                var size = Font.MeasureString(_text);
                Origin = new Vector2(AlignmentOffset(HorizontalAlignment, size.X), AlignmentOffset(VerticalAlignment, size.Y));
            }
        }

        /// <summary>
        /// Example: a string 120 pixels wide with Center alignment gets an offset of 60, so its
        /// middle sits on the position.
        /// </summary>
        private static float AlignmentOffset(TextAlignment alignment, float length)
        {
            switch (alignment)
            {
                case TextAlignment.Center:
                    return length / 2f;
                case TextAlignment.Far:
                    return length;
                default:
                    return 0f;
            }
        }

        public override Rectangle BoundingBox
        {
            get
            {
                // Origin is in unscaled font pixels, so it is scaled in the same way as the size.
                // With Scale 2, BoundingBoxScale 1 and Origin (60, 10), the box starts 120 pixels
                // left of the position and 20 pixels above it.
                var size = Font.MeasureString(_text) * Scale * BoundingBoxScale;
                var offset = Origin * Scale * BoundingBoxScale;
                return new Rectangle((int)(PositionX - offset.X), (int)(PositionY - offset.Y), (int)size.X, (int)size.Y);
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.DrawString(Font, _text, Position, SpriteColour * SpriteOpacity, Angle, Origin, Scale, EffectForSprite, LayerDepth);
        }
    }
}

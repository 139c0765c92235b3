/*
 * Small stateless helpers for sprite drawing. They give texture origins and rectangles, half-size
 * centres of frames and measured text, a parabolic height curve, and a string with its first
 * character capitalised.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.GameFramework.FrameworkCalculators
{
    public static class TextureCalculator
    {
        public static Vector2 GetOrigin(Texture2D texture, Origin origin)
        {
            switch (origin)
            {
                case Origin.MiddleBottom:
                    return new Vector2(texture.Width/2f, texture.Height);
                case Origin.MiddleTop:
                    return new Vector2(texture.Width/2f, 0);
                // Centre and any other Origin value fall through to the texture's middle.
                default:
                    return new Vector2(texture.Width/2f, texture.Height/2f);
            }
        }

        public static Rectangle TextureRectangle(Texture2D texture)
        {
            return new Rectangle(0, 0, texture.Width, texture.Height);
        }

        public static Vector2 FrameCentre(Point frameSize)
        {
            return new Vector2(frameSize.X/2f, frameSize.Y/2f);
        }

        public static float CalcRateOfChange(float timer, float gravity, float baseForce)
        {
            // A parabola in timer: with gravity 2 and baseForce 4 it is 0 at t=0, 2 at t=1, and
            // back to 0 at t=2 (baseForce/gravity).
            return -gravity*(timer*timer) + baseForce*timer;
        }


        public static Vector2 CalcFrameSizeCentre(Point frameSize, Vector2 scale)
        {
            return new Vector2((frameSize.X*scale.X)/2, (frameSize.Y*scale.Y)/2);
        }

        public static Vector2 TextCentre(SpriteFont spriteFont, string text)
        {
            var textSize = spriteFont.MeasureString(text);
            return new Vector2((textSize.X/2), (textSize.Y/2));
        }

        public static string UppercaseFirst(string s)
        {
            // Check for empty string.
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            var chars = s.ToCharArray();
            // Null and empty input have already returned an empty string here. Only the first
            // character is uppercased, using the current culture, and the rest is kept as it was.
            chars[0] = char.ToUpper(chars[0]);
            return new string(chars);
        }

        public enum Origin
        {
            MiddleBottom,
            MiddleTop,
            Centre,
        }
    }
}

/*
 * Holds the game's palette as static Color fields, plus a per-channel blend. The fields are plain
 * static fields, not constants, so assigning one changes it for every later reader. Fields set
 * from another field, such as BattleRed or MenuColour, copy its value when the type initialises
 * and do not follow later changes.
 */
using Microsoft.Xna.Framework;

namespace Tellera.GameFramework.FrameworkContent
{
    public struct GameColours
    {
        public static Color Blend(Color color, Color backColor, double amount)
        {
            // Linear mix per channel, truncated to byte: amount 0.25 of (200,0,0) over (0,0,100)
            // gives (50,0,75). Alpha is not blended; the result is built from RGB only, so it is
            // opaque.
            byte r = (byte) (color.R*amount + backColor.R*(1 - amount));
            byte g = (byte) (color.G*amount + backColor.G*(1 - amount));
            byte b = (byte) (color.B*amount + backColor.B*(1 - amount));
            return new Color(r, g, b);
        }

        public static Color Pink = new Color(233, 30, 99);

        public static Color Blue = new Color(33, 150, 243);
        public static Color LightBlue = new Color(144, 202, 249);
        public static Color DarkBlue = new Color(21, 101, 192);
        public static Color BlueGrey = new Color(96, 125, 139);

        public static Color Black = new Color(51, 51, 51);
        public static Color LightBlack = new Color(11, 12, 14);

        public static Color Green = new Color(76, 175, 80);
        public static Color Lime = new Color(205, 220, 57);

        public static Color Purple = new Color(106, 21, 84);
        public static Color LightPurple = new Color(225, 190, 231);

        public static Color Yellow = new Color(255, 235, 59);
        public static Color DarkYellow = new Color(253, 216, 53);
        public static Color Orange = new Color(218, 162, 17);

        public static Color Red = new Color(244, 67, 54);
        public static Color DarkRed = new Color(183, 28, 28);
        public static Color Teal = new Color(0, 150, 136);

        public static Color BattleRed = Red;
        public static Color BattleYellow = new Color(255, 235, 59);
        public static Color BattleGreen = Green;

        public static Color GreenBlood = new Color(0, 230, 118);
        /// <summary>
        /// XNA's built-in pure red (255,0,0), unlike the softer Red above.
        /// </summary>
        public static Color RedBlood = Color.Red;




        public static Color Common = new Color(185, 149, 177);
        public static Color Rare = new Color(169, 176, 218);
        public static Color Strange = new Color(250, 154, 148);

        public static Color MildSickness = new Color(205, 220, 57);
        public static Color MediumSickness = new Color(175, 180, 43);
        public static Color SevereSickness = new Color(130, 119, 23);

        public static Color XpColour = new Color(133, 85, 205);
        public static Color CraftingColour = new Color(255, 167, 38);

        /// <summary>
        /// Color times float scales all four channels, alpha included, so this is Purple at 30% as
        /// a translucent premultiplied colour.
        /// </summary>
        public static Color MenuColour = Purple*0.3f;
        public static Color DayColour = new Color(144, 202, 249);
        public static Color NightColour = new Color(14, 8, 43);

        public static Color BackgroundColour = new Color(238, 238, 238);
        public static Color TextColour = new Color(106, 21, 84);


    }
}

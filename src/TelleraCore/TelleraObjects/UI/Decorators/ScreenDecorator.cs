/*
 * A decorator sprite anchored by its top-left corner at the screen origin, carrying a mode icon
 * that it builds as a separate sprite and registers with the game. The icon is placed near the
 * decorator's centre and scaled relative to it.
 */
using Tellera.GameFramework.SpriteObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Tellera.TelleraCore.TelleraObjects.UI.Decorators
{
    public class ScreenDecorator : SpriteObject
    {
        private const string TextureName = "ModeIconDecorator";

        private SpriteObject _modeIcon;

        private const float BasicIconScale = 0.8f;




        public ScreenDecorator(TelleraMainGame game) :
            base(game, Vector2.Zero, game.Textures[TextureName])
        {
            SetPosition(Vector2.Zero);

            LayerDepth = 0.4f;

            Origin = Vector2.Zero;
        }




        public ScreenDecorator(TelleraMainGame game, UiSpriteObject spriteObject) :
            this(game)
        {
            SetModeIcon(game, spriteObject, BasicIconScale);
        }




        public ScreenDecorator(TelleraMainGame game, Texture2D modeIcon) :
            this(game)
        {
            var modeSpriteObject = new UiSpriteObject(game, Position, modeIcon);

            SetModeIcon(game, modeSpriteObject, BasicIconScale);
        }




        /// <summary>
        /// Needs SetModeIcon to have run first, since the one-argument constructor leaves _modeIcon
        /// null. Unlike SetModeIcon, this scale is not multiplied by the decorator's.
        /// </summary>
        public void SetModeIconScale(float scale)
        {
            _modeIcon.SetScale(scale);
        }




        /// <summary>
        /// Half the scaled size less 10 pixels, so a 200×100 texture at scale 1 from (0,0) gives
        /// (90, 40).
        /// </summary>
        private Vector2 GetIconPosition()
        {
            var textureSize = new Vector2(SpriteTexture.Width * Scale.X / 2, SpriteTexture.Height * Scale.Y/ 2);
            var textureOffset = new Vector2(10);

            return Position + textureSize - textureOffset;
        }




        /// <summary>
        /// Copies the given sprite's texture, icon and colour target into a new sprite 0.01 lower
        /// in layer depth, at the decorator's scale times the given factor.
        /// </summary>
        public void SetModeIcon(TelleraMainGame game, UiSpriteObject icon, float scale)
        {
            var iconPosition = GetIconPosition();

            var modeIcon = new UiSpriteObject(game, iconPosition, icon.SpriteTexture) {  LayerDepth = LayerDepth - 0.01f  };

            if (icon.SpriteIcon != null)
            {
                modeIcon.SpriteIcon = icon.SpriteIcon;
            }

            modeIcon.SetColour(icon.ColourTarget);

            modeIcon.SetScale(Scale * scale);

            _modeIcon = modeIcon;

            game.GameObjects.Add(_modeIcon);
        }
        
    }
}

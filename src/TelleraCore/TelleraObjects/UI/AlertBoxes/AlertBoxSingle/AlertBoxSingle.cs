/*
 * Single-panel alert box built on UiBox with the "AlertBoxSingle" texture. It has a fixed
 * decorator spot above the panel and slight description adjustments. The two constructors differ
 * only in whether body text is passed to the base.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.Decorator;


namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxSingle
{
    public class AlertBoxSingle : UiBox
    {
        #region Constants

        private const string TextureConst = "AlertBoxSingle";

        #endregion

        #region Constructor

        public AlertBoxSingle(TelleraMainGame game)
            : base(game, game.Textures[TextureConst])
        {
            // Computed from Position and the texture in the constructor, so it is not recomputed
            // if the box moves later.
            DecoratorPosition = GetDecoratorPosition();
            DescriptionPositionAlteration = new Vector2(0, -5);
            DescriptionScaleAlteration = 1f;
        }

        public AlertBoxSingle(TelleraMainGame game, string text)
            : base(game, game.Textures[TextureConst], text)
        {
            DecoratorPosition = GetDecoratorPosition();
            DescriptionPositionAlteration = new Vector2(0, -5);
            DescriptionScaleAlteration = 1f;
        }

        #endregion

        #region Methods
        
        private Vector2 GetDecoratorPosition()
        {
            // Puts the decorator 30 px above the panel's top edge, using the unscaled texture
            // height. For a 200 px tall texture with Position.Y 400, the result is 400 − (100 +
            // 30) = 270.
            return Position - new Vector2(0, (SpriteTexture.Height / 2f) + 30);
        }

        #endregion
    }
}

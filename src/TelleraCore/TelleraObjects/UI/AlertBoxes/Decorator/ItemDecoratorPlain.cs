/*
 * Round white decorator, scaled by 1.5, with the item scale multiplied by about 1/1.5 to balance
 * it. Each constructor passes the matching kind of item to the base.
 */
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraObjects.Items;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.Decorator
{
    internal class ItemDecoratorPlain : AlertBoxItemDecorator
    {
        #region Constants

        private const string TextureConst = "ButtonRoundWhite";
        private const string BackgroundConst = "ButtonRoundWhite";
        private const float ScaleUpdate = 1.5f;
        /// <summary>
        /// Cancels the 1.5 decorator scale for the item. If Scale ends at 1.5, ItemScale is 1.5 ×
        /// 0.66666 ≈ 1.0.
        /// </summary>
        private const float ItemScaleUpdate = 0.66666f; // 1 / 1.5;

        #endregion

        #region Constructor

        /// <summary>
        /// The texture passed in as background goes to the base as the item texture, so it is drawn
        /// directly as the item.
        /// </summary>
        public ItemDecoratorPlain(TelleraMainGame game, Vector2 position, Texture2D background)
            : base(game, position, game.Textures[TextureConst], background)
        {
            SetScale(ScaleUpdate);
            ItemScaleAlteration = new Vector2(ItemScaleUpdate);
        }

        public ItemDecoratorPlain(TelleraMainGame game, Vector2 position, UiSpriteObject uiSpriteObject)
            : base(game, position, game.Textures[TextureConst], uiSpriteObject)
        {
            SetScale(ScaleUpdate);
            ItemScaleAlteration = new Vector2(ItemScaleUpdate);
        }

        public ItemDecoratorPlain(TelleraMainGame game, Vector2 position, Item item)
            : base(game, position, game.Textures[TextureConst], item)
        {
            SetScale(ScaleUpdate);
            ItemScaleAlteration = new Vector2(ItemScaleUpdate);
        }

        #endregion
    }
}

/*
 * Decorator using the "ItemDecoratorTeeth" texture with an interior background. It sits 20 px
 * above the requested position, with the item raised by one twelfth of the texture height. All
 * three constructors set the same background and item offset.
 */
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraObjects.Items;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.Decorator
{
    public class ItemDecoratorTeeth : AlertBoxItemDecorator
    {
        #region Constants

        private const string TextureConst = "ItemDecoratorTeeth";
        private const string BackgroundConst = "ItemDecoratorTeethInterior";
        /// <summary>
        /// The frame is shifted up by this many pixels from the position the caller gives.
        /// </summary>
        private const byte ItemDecoratorY = 20;
        /// <summary>
        /// Declared float so the division keeps its fraction. A 120 px tall texture raises the item
        /// by 10 px, before the decorator's scale is applied.
        /// </summary>
        private const float DivideByConst = 12;

        #endregion

        #region Constructor

        public ItemDecoratorTeeth(TelleraMainGame game, Vector2 position, Texture2D itemTexture)
            : base(game, ItemDecoratorPosition(position), game.Textures[TextureConst], itemTexture)
        {
            // Turns on the two-pass background drawing in the base Draw.
            BackgroundTexture = game.Textures[BackgroundConst];
            // Uses SpriteTexture, which the base constructor has already set to the teeth texture.
            ItemPositionAlteration = new Vector2(0, -(SpriteTexture.Height / DivideByConst));
        }

        public ItemDecoratorTeeth(TelleraMainGame game, Vector2 position, UiSpriteObject uiSpriteObject)
            : base(game, ItemDecoratorPosition(position), game.Textures[TextureConst], uiSpriteObject)
        {
            BackgroundTexture = game.Textures[BackgroundConst];
            ItemPositionAlteration = new Vector2(0, -(SpriteTexture.Height / DivideByConst));
        }

        public ItemDecoratorTeeth(TelleraMainGame game, Vector2 position, Item item)
            : base(game, ItemDecoratorPosition(position), game.Textures[TextureConst], item)
        {
            BackgroundTexture = game.Textures[BackgroundConst];
            ItemPositionAlteration = new Vector2(0, -(SpriteTexture.Height / DivideByConst));
        }

        #endregion

        #region Methods

        private static Vector2 ItemDecoratorPosition(Vector2 position)
        {
            // Static so it can adjust the position inside the base constructor call, before the
            // object exists.
            return position - new Vector2(0, ItemDecoratorY);
        }

        #endregion
    }
}

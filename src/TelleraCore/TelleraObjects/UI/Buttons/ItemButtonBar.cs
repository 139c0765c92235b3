/*
 * Bar sprite that lays out an item's texture, an optional tinted icon, the name and the
 * description over its own background. The constructor slices the bar texture into fifths across
 * and twelfths down. It stores each element's offset from Position, taking the left edge as half
 * the texture width back. Draw adds the current Position to those offsets, so the contents move
 * with the bar. The item stays available as AssociatedItem. The description is copied into the
 * public ItemDetails so callers can replace it.
 */
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraObjects.Items;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.UI.Buttons
{
    public class ItemButtonBar : SpriteObject
    {
        readonly Texture2D _item;
        readonly Rectangle _itemRect;
        readonly Vector2 _itemCentre;
        readonly Vector2 _itemPosition;

        readonly Texture2D _itemIcon;
        readonly Color _itemIconColour;
        readonly Rectangle _itemIconRect;
        readonly Vector2 _itemIconCentre;

        readonly string _itemName;
        readonly Vector2 _itemNamePosition;

        const float NameScaleConst = 0.7f;
        public Color NameColour = Color.White;

        public string ItemDetails;
        readonly Vector2 _itemDetailsPosition;

        const float DetailsScaleConst = 0.5f;
        public Color DetailsColour = Color.LightGreen;

        public const string ButtonBarKey = "ShopItemButton";

        public ItemButtonBar(TelleraMainGame game, Vector2 position, Item item) : base(game, position, game.Textures[ButtonBarKey])
        {
            // Fixed base depth. The item, icon and texts are drawn at smaller depth values derived
            // from it.
            LayerDepth = 0.5f;

            AssociatedItem = item;

            //ITEM ICON
            _item = item.SpriteTexture;
            // item.SpriteTexture must be non-null here, because its size is read at construction.
            _itemRect = new Rectangle(0, 0, _item.Width, _item.Height);
            _itemCentre = TextureCalculator.GetOrigin(_item, TextureCalculator.Origin.Centre);

            // Half the texture size back from Position. Only its X is used below; vertical offsets
            // are measured from Position's Y.
            Vector2 defaultStart = new Vector2(-(SpriteTexture.Width / 2f), -(SpriteTexture.Height / 2f));

            // Example: a 500x120 bar gives superSlice 100 and horizontalSlice 10 with integer
            // division.
            int superSlice = SpriteTexture.Width / 5;
            int horizontalSlice = SpriteTexture.Height / 12;

            //ITEM ICON POSITION
            _itemPosition = new Vector2(defaultStart.X + superSlice * 1, 0);

            //ITEM ICON IF PROVIDED
            if (item.SpriteIcon != null)
            {
                // When the item has no icon these fields keep their defaults, and Draw skips the
                // icon because it is null.
                _itemIcon = item.SpriteIcon;
                _itemIconColour = item.SpriteIconColourTarget;
                _itemIconRect = TextureCalculator.TextureRectangle(_itemIcon);
                _itemIconCentre = TextureCalculator.GetOrigin(_itemIcon, TextureCalculator.Origin.Centre);
            }

            //ITEM NAME
            _itemName = item.Name;
            // The name and details both start 2.1 fifths in from the left edge. The name sits one
            // twelfth above Position's Y, and the details one twelfth below. Example with the
            // 500x120 bar: X = -250 + 210 = -40, Y = -10 and +10.
            _itemNamePosition = new Vector2(defaultStart.X + superSlice * 2.1f, -horizontalSlice);

            //ITEM DETAILS
            ItemDetails = item.Description;
            _itemDetailsPosition = new Vector2(defaultStart.X + superSlice * 2.1f, horizontalSlice);
        }

        public Item AssociatedItem { get; private set; }

        /// <summary>
        /// Depth values step down by 0.01 per layer: bar 0.5, item and texts 0.49, icon 0.48.
        /// </summary>
        private float ItemLayerDepth
        {
            get
            {
                return LayerDepth - 0.01f;
            }
        }

        private Vector2 ItemIconPosition
        {
            get
            {
                return Position + _itemPosition;
            }
        }

        private float ItemIconLayerDepth
        {
            get
            {
                return ItemLayerDepth - 0.01f;
            }
        }

        private Vector2 ItemNamePosition
        {
            get
            {
                return Position + _itemNamePosition;
            }
        }

        /// <summary>
        /// Text scale follows the bar's scale. Example: Scale (1, 1) gives (0.7, 0.7).
        /// </summary>
        private Vector2 NameScale
        {
            get
            {
                return Scale * new Vector2(NameScaleConst);
            }
        }

        private Vector2 ItemDetailsPosition
        {
            get
            {
                return Position + _itemDetailsPosition;
            }
        }

        private Vector2 DetailsScale
        {
            get
            {
                return Scale * new Vector2(DetailsScaleConst);
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (_item != null)
            {
                spriteBatch.Draw(_item,
                    ItemIconPosition,
                    _itemRect,
                    Color.White,
                    0,
                    _itemCentre,
                    Scale,
                    SpriteEffects.None,
                    ItemLayerDepth);
            }

            // The icon shares the item's position and is centred the same way, drawn at a depth
            // value 0.01 below the item so it overlays it as a tint.
            if (_itemIcon != null)
            {
                spriteBatch.Draw(_itemIcon,
                    ItemIconPosition,
                    _itemIconRect,
                    _itemIconColour,
                    0,
                    _itemIconCentre,
                    Scale,
                    SpriteEffects.None,
                    ItemIconLayerDepth);
            }

            if (_itemName != null)
            {
                // The origin Y is the measured string height times NameScale.Y. At Scale 1 that is
                // 70% of the text height, so the name sits mostly above ItemNamePosition.
                spriteBatch.DrawString(GameHost.GameFont,
                    _itemName,
                    ItemNamePosition,
                    NameColour,
                    0,
                    new Vector2(0, GameHost.GameFont.MeasureString(_itemName).Y * NameScale.Y),
                    NameScale,
                    SpriteEffects.None,
                    LayerDepth - 0.01f);
            }

            if (ItemDetails != null)
            {
                // A zero origin makes the details hang below and to the right of
                // ItemDetailsPosition.
                spriteBatch.DrawString(GameHost.GameFont,
                    ItemDetails,
                    ItemDetailsPosition,
                    DetailsColour,
                    0,
                    Vector2.Zero,
                    DetailsScale,
                    SpriteEffects.None,
                    LayerDepth - 0.01f);
            }

            base.Draw(gameTime, spriteBatch);
        }
    }
}

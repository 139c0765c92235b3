/*
 * Sprite that frames an item on an alert box. It can show an optional background drawn in two
 * tinted passes, plus an item, which is either a raw texture drawn directly or a copy of a
 * UiSpriteObject or Item. Every constructor chains to the texture-only one, which sets the default
 * purple background colour; the Item constructor replaces that colour according to rarity. A
 * copied item starts disabled at zero scale. It joins the game's object list on the first Update,
 * and from then on every Update copies layer depth, scale and position onto it. DestroyObject also
 * destroys the copy.
 */
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkContent;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.SpriteObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.Decorator
{
    public class AlertBoxItemDecorator : SpriteObject
    {
        #region Constants

        /// <summary>
        /// The two background passes sit at +0.0001 and +0.0002, and the item at −0.0002, relative
        /// to the decorator's LayerDepth.
        /// </summary>
        private const float BackgroundLayerDepthAlteration = 0.0001f;
        private const float ItemLayerDepthAlteration = -0.0002f;

        #endregion

        #region Fields & Properties

        private readonly Color _backgroundColour;

        public Texture2D BackgroundTexture;
        private readonly Texture2D _itemTexture;
        private readonly Color _itemSpriteColour;
        private readonly Rectangle _itemRectangle;
        private readonly Vector2 _itemOrigin;
        /// <summary>
        /// The alteration is multiplied by the decorator's scale. An offset of (0,−10) at Scale 1.5
        /// puts the item 15 px above Position.
        /// </summary>
        private Vector2 ItemPosition => Position + ItemPositionAlteration * Scale;
        private Vector2 ItemScale => Scale * ItemScaleAlteration;
        private float ItemLayerDepth => LayerDepth + ItemLayerDepthAlteration;
        internal Vector2 ItemPositionAlteration = Vector2.Zero;
        public Vector2 ItemScaleAlteration = Vector2.One;
        private readonly UiSpriteObject _item;
        /// <summary>
        /// Makes sure the copied item is added to GameObjects only once.
        /// </summary>
        private bool _firstTimeActivated = true;

        #endregion

        #region Constructor

        public AlertBoxItemDecorator(TelleraMainGame game, Vector2 position, Texture2D texture)
            : base(game, position, texture)
        {
            _backgroundColour = GameColours.LightPurple;
        }

        public AlertBoxItemDecorator(TelleraMainGame game, Vector2 position, Texture2D texture, Texture2D itemTexture)
            : this(game, position, texture)
        {
            _itemTexture = itemTexture;
            _itemSpriteColour = Color.White;
            _itemRectangle = new Rectangle(0, 0, itemTexture.Width, itemTexture.Height);
            _itemOrigin = TextureCalculator.GetOrigin(itemTexture, TextureCalculator.Origin.Centre);
            Pulse = true;
        }

        public AlertBoxItemDecorator(TelleraMainGame game, Vector2 position, Texture2D texture,
            UiSpriteObject uiSpriteObject)
            : this(game, position, texture)
        {
            // All later position, scale and enabled changes go to the object ShallowCopy returns,
            // not to the one passed in.
            _item = uiSpriteObject.ShallowCopy();
            _item.Enabled = false;
            _item.SetPosition(ItemPosition);
            // Kept invisible until the first Update gives it ItemScale.
            _item.Scale = Vector2.Zero;
        }

        public AlertBoxItemDecorator(TelleraMainGame game, Vector2 position, Texture2D texture, Item item)
            : this(game, position, texture)
        {
            _item = item.ShallowCopy();
            _item.Enabled = false;
            // Overwritten by ItemLayerDepth on every Update.
            _item.LayerDepth = LayerDepth - 0.01f;
            _item.SetPosition(ItemPosition);
            _item.Scale = Vector2.Zero;

            switch (item.Rarity)
            {
                case Item.ItemRarity.Common:
                    _backgroundColour = GameColours.Common;
                    break;
                case Item.ItemRarity.Rare:
                    _backgroundColour = GameColours.Rare;
                    break;
                case Item.ItemRarity.Strange:
                    _backgroundColour = GameColours.Strange;
                    break;
                // Any rarity not listed gets the Common colour.
                default:
                    _backgroundColour = GameColours.Common;
                    break;
            }
        }

        #endregion

        #region Methods

        private void UpdateItemScaleAndPosition()
        {
            // The texture-only and raw-texture constructors leave _item null, so there is nothing
            // to sync.
            if (_item == null) return;
            if (_firstTimeActivated)
            {
                // Added here rather than in the constructor, so the copy joins the game objects
                // only once the decorator is being updated.
                CurrentGame.GameObjects.Add(_item);
                _firstTimeActivated = false;
            }
            // Re-applied every frame, so the copy follows the decorator when it moves, pulses or
            // rescales.
            _item.LayerDepth = ItemLayerDepth;
            _item.Scale = ItemScale;
            _item.SetPosition(ItemPosition);
        }

        private void DrawBackgroundTexture(SpriteBatch spriteBatch, Color colour, int i)
        {
            // The background uses the decorator's own source rectangle, origin, scale and effect.
            // The pass index i only moves it deeper.
            spriteBatch.Draw(BackgroundTexture, Position, SourceRect, colour, 0, Origin, Scale, 
                EffectForSprite, LayerDepth + BackgroundLayerDepthAlteration * i);
        }

        #endregion

        #region Destructor

        public override void DestroyObject()
        {
            _item?.DestroyObject();
            base.DestroyObject();
        }

        #endregion

        #region Public Methods

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            UpdateItemScaleAndPosition();
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Only drawn when a subclass has assigned BackgroundTexture. The teeth decorator does;
            // the base constructors do not.
            if (BackgroundTexture != null)
            {
                // The rarity-tinted pass comes first at +0.0001, then an untinted white pass at
                // +0.0002.
                DrawBackgroundTexture(spriteBatch, _backgroundColour, 1);
                DrawBackgroundTexture(spriteBatch, Color.White, 2);
            }
            // Set only by the raw-texture constructor. Copied items draw themselves as game
            // objects instead.
            if (_itemTexture != null)
                spriteBatch.Draw(_itemTexture, ItemPosition, _itemRectangle, _itemSpriteColour,
                    0, _itemOrigin, ItemScale, SpriteEffects.None, ItemLayerDepth);

            base.Draw(gameTime, spriteBatch);
        }

        #endregion
    }
}

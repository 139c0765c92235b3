/*
 * Draws a bag slot as a tinted frame with a square behind it and, when needed, a small badge with
 * an item count or an equipped star. It holds either an Item or an ability button, snaps it to its
 * own position when set and on every Update, and puts it 0.002 below its own layer depth. The held
 * item is added to the game's objects when assigned, while an ability button is added only at
 * FirstUpdate. Destroy and explode calls are passed on to whatever it holds before acting on the
 * decorator itself.
 */
using System.Globalization;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkContent;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.UI.Decorators
{
    public class BagItemDecorator : SpriteObject
    {
        private readonly TelleraMainGame _telleraGame;
        

        private readonly Texture2D _equippedIcon;

        private Item _associatedItem;

        /// <summary>
        /// Set through AssociatedAbilityButton and registered with the game only in FirstUpdate.
        /// </summary>
        private ClickableObject _associatedAbilityButton;



        private readonly Texture2D _decoratorSquare;

        private readonly Texture2D _ammountIconTexture;
        private readonly Texture2D _ammountIconDecoratorTexture;


        /// <summary>
        /// Badge textures are drawn about their centre. The offset below is half the decorator
        /// texture, scaled later by AmountIconScale.
        /// </summary>
        private readonly Vector2 _ammountIconOrigin;
        private readonly Vector2 _ammountIconPosition;
     
        private readonly float AmountIconScaleAlteration = 0.65f;


        /// <summary>
        /// At Scale (1,1) the badge draws at 0.65, and the star or count text at 0.65 × 0.8 = 0.52.
        /// </summary>
        private Vector2 AmountIconScale => Scale * AmountIconScaleAlteration;
        /// <summary>
        /// The badge sits off Position by half the texture size at badge scale, so a 100×100
        /// texture at scale 1 gives Position + (32.5, 32.5).
        /// </summary>
        private Vector2 AmountIconPosition => Position + _ammountIconPosition * AmountIconScale;

        private Vector2 EquippedScale => AmountIconScale * EquippedScaleAlteration;


        private const float EquippedScaleAlteration = 0.8f;

        /// <summary>
        /// Offsets subtracted from LayerDepth. At 0.5 the square is at 0.499, the held item at
        /// 0.498, the badge at 0.497, and its ring, star and text at 0.496.
        /// </summary>
        private const float DecoratorSquareLayerDepth = 0.001f;
        private const float AssociatedItemLayerDepthConst = 0.002f;
        private const float AmmountIconLayerDepthConst = 0.003f;
        private const float AmmountTextLayerDepthConst = 0.004f;


        private const float ColourOpacity = 0.6f;
        private const float SquareColourOpacity = 0.8f;


        private const string TextureName = "ItemDecorator";
        private const string SquareTextureName = "ItemDecoratorSquare";
       
       
        
        
        
        
        

        /// <summary>
        /// The full constructor loads the frame, square and badge textures and starts with a purple
        /// tint at 0.6 opacity.
        /// </summary>
        public BagItemDecorator(TelleraMainGame game, Vector2 position) :
            base(game, position, game.Textures[TextureName])
        {
            _telleraGame = game;

            LayerDepth = 0.5f;

            SetColour(GameColours.Purple * ColourOpacity);

            _decoratorSquare = game.Textures[SquareTextureName];

            _ammountIconDecoratorTexture = game.Textures["ButtonRoundDecorator"];
            _ammountIconTexture = game.Textures["ButtonRoundWhite"];

            _ammountIconOrigin = TextureCalculator.GetOrigin(_ammountIconTexture, TextureCalculator.Origin.Centre);

            _ammountIconPosition = new Vector2(SpriteTexture.Width / 2f, SpriteTexture.Height / 2f);

            _equippedIcon = game.Textures["ButtonIconStar"];
        }



        /// <summary>
        /// This overload does not set the textures or _ammountIconPosition. _decoratorSquare stays
        /// null, so the square is skipped in Draw.
        /// </summary>
        public BagItemDecorator(TelleraMainGame game, Vector2 position, float layerDepth)
            : base(game, position)
        {
            _telleraGame = game;
            LayerDepth = layerDepth;
        }



        public BagItemDecorator(TelleraMainGame game, Vector2 position, ClickableObject clickableObject, float layerDepth) :
            this(game, position, layerDepth)
        {
            AssociatedAbilityButton = clickableObject;
        }



        /// <summary>
        /// Same as the ClickableObject overload, and overload resolution picks this one for an
        /// AbilityButton argument.
        /// </summary>
        public BagItemDecorator(TelleraMainGame game, Vector2 position, AbilityButton abilityButton, float layerDepth) :
        this(game, position, layerDepth)
        {
            AssociatedAbilityButton = abilityButton;
        }



        /// <summary>
        /// Uses the full constructor, so the square and badge are drawn, and the item's rarity
        /// colour replaces the purple tint at the same opacity.
        /// </summary>
        public BagItemDecorator(TelleraMainGame game, Vector2 position, Item item) :
            this(game, position)
        {
            AssociatedItem = item;

            SetColour(Item.ColourBasedOnRarity(_associatedItem) * ColourOpacity);
        }




        public ClickableObject AssociatedAbilityButton
        {
            get { return _associatedAbilityButton; }
            set
            {
                // A null value is ignored, so this setter cannot clear the button.
                if (value == null)
                {
                    return;
                }

                value.SetPosition(Position);
                value.LayerDepth = LayerDepth - AssociatedItemLayerDepthConst;

                _associatedAbilityButton = value;
            }
        }
        public Item AssociatedItem
        {
            get { return _associatedItem; }
            set
            {
                // Null is ignored here as well, leaving any previous item in place.
                if (value == null)
                {
                    return;
                }

                value.SetPosition(Position);
                value.LayerDepth = LayerDepth - AssociatedItemLayerDepthConst;

                // The item is registered with the game here, in place of the one held before.
                if (_associatedItem != null)
                    _telleraGame.GameObjects.Remove(_associatedItem);
                _associatedItem = value;

                SetColour(Item.ColourBasedOnRarity(_associatedItem) * ColourOpacity);

                _telleraGame.GameObjects.Add(_associatedItem);
            }
        }

        /// <summary>
        /// Only the held item and the decorator leave the game's object list. An ability button is
        /// not removed, and nothing is destroyed.
        /// </summary>
        public void ClearItemHolder()
        {
            if (_associatedItem != null)
            {
                _telleraGame.GameObjects.Remove(_associatedItem);
            }

            _telleraGame.GameObjects.Remove(this);
        }




        private void ShowItemDetails(SpriteBatch spriteBatch)
        {
            if (AssociatedItem == null)
            {
                return;
            }

            // A single unequipped item gets no badge. Amount 1 shows nothing, amount 3 shows "3",
            // and an equipped item shows the star whatever its amount.
            if (!AssociatedItem.Equipped && AssociatedItem.Amount <= 1)
            {
                return;
            }

            // The badge fill takes the frame's current tint, with the white ring drawn one step
            // above it.
            spriteBatch.Draw(_ammountIconTexture, AmountIconPosition, TextureCalculator.TextureRectangle(_ammountIconTexture),
                             SpriteColour, 0f, _ammountIconOrigin, AmountIconScale, SpriteEffects.None, LayerDepth - AmmountIconLayerDepthConst);

            
            spriteBatch.Draw(_ammountIconDecoratorTexture, AmountIconPosition, TextureCalculator.TextureRectangle(_ammountIconTexture),
                             Color.White, 0f, _ammountIconOrigin, AmountIconScale, SpriteEffects.None, LayerDepth - AmmountTextLayerDepthConst);
            

            if (AssociatedItem.Equipped)
            {
                spriteBatch.Draw(_equippedIcon, AmountIconPosition, TextureCalculator.TextureRectangle(_equippedIcon),
                                 Color.White * 0.9f, 0f, TextureCalculator.GetOrigin(_equippedIcon, TextureCalculator.Origin.Centre),
                                 EquippedScale, SpriteEffects.None, LayerDepth - AmmountTextLayerDepthConst);
            }
            else if (AssociatedItem.Amount > 1)
            {
                // Invariant culture keeps the digits the same across locales.
                string text = AssociatedItem.Amount.ToString(CultureInfo.InvariantCulture);

                // The count is centred on the badge, nudged 3 pixels down, at the smaller star
                // scale.
                spriteBatch.DrawString(GameHost.GameFont, text, AmountIconPosition + new Vector2(0, 3), Color.White, 0f,
                                       TextureCalculator.TextCentre(GameHost.GameFont, text), EquippedScale, SpriteEffects.None, 
                                       LayerDepth - AmmountTextLayerDepthConst);
            }
        }




        /// <summary>
        /// The ability button joins the game's objects on the first update, not when it is
        /// assigned.
        /// </summary>
        internal override void FirstUpdate()
        {
            if (AssociatedAbilityButton != null)
            {
                CurrentGame.GameObjects.Add(AssociatedAbilityButton);
            }

            base.FirstUpdate();
        }


        public override void DestroyObject()
        {
            if (AssociatedItem != null)
            {
                AssociatedItem.DestroyObject();
            }

            if (AssociatedAbilityButton != null)
            {
                AssociatedAbilityButton.DestroyObject();
            }

            base.DestroyObject();
        }



        public override void ExplodeObject()
        {
            if (AssociatedItem != null)
            {
                AssociatedItem.ExplodeObject();
            }

            if (AssociatedAbilityButton != null)
            {
                AssociatedAbilityButton.ExplodeObject();
            }

            base.ExplodeObject();
        }




        /// <summary>
        /// Held objects follow the decorator every frame, so moving it moves them.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (AssociatedItem != null)
            {
                AssociatedItem.SetPosition(Position);
            }

            if (AssociatedAbilityButton != null)
            {
                AssociatedAbilityButton.SetPosition(Position);
            }

            base.Update(gameTime);
        }




        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (_decoratorSquare != null)
            {
                // Drawn at 80% white, 0.001 behind the frame, centred on Position with the frame's
                // scale.
                var decoratorRectangle = TextureCalculator.TextureRectangle(_decoratorSquare);
                var decoratorOrigin = TextureCalculator.GetOrigin(_decoratorSquare, TextureCalculator.Origin.Centre);

                spriteBatch.Draw(_decoratorSquare, Position, decoratorRectangle, Color.White * SquareColourOpacity,
                             0f, decoratorOrigin, Scale, SpriteEffects.None, LayerDepth - DecoratorSquareLayerDepth);
            }

            ShowItemDetails(spriteBatch);

            base.Draw(gameTime, spriteBatch);
        }


    }
}

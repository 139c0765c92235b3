/*
 * Alert box for choosing how many of an item to trade. It has minus and plus buttons, the current
 * amount, and a gold value next to a coin icon. The constructor adds up the user's inventory
 * stacks that share the item's key to get the upper limit, which ManualItemAmount can replace.
 * Each Update first refreshes the shown value from ItemGoldValue and then applies any completed
 * button clicks. Subclasses set GoldValueModifier and override LowerButtonLeftAction to carry out
 * the trade, raising the public result flags before calling this base version, which only
 * dismisses the box.
 */
using System.Linq;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkContent;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.Decorator;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxSetAmount
{
    public class AlertBoxSetAmount : AlertBox
    {
        #region Constants

        private const float AmountScaleConst = 1.2f;
        private const float CoinScaleConst = 0.5f;
        private const float ValueScaleConst = 0.7f;
        /// <summary>
        /// Starting value for Amount. LessButtonAction clamps to the literal 1 rather than to this
        /// constant.
        /// </summary>
        private const byte MinAmount = 1;

        #endregion

        #region Fields & Properties

        /// <summary>
        /// Result flags set only by subclass actions. Nothing in this class reads or resets them;
        /// they are left for whoever holds the box.
        /// </summary>
        public bool NotEnoughGold;
        public bool NotEnoughSpace;
        public bool BuySuccess;
        public bool SellSuccess;
        protected ButtonObject ActionButton;
        protected readonly NpcObject User;
        protected readonly Item TargetItem;
        private readonly ButtonObject _lessButton;
        private readonly ButtonObject _moreButton;
        /// <summary>
        /// Total of Amount over every inventory entry whose Key matches the item, so several stacks
        /// of the same item add up. If no entry matches, it stays 0, and a plus click then sets
        /// Amount to 0.
        /// </summary>
        private int _maxItemAmount;
        private int _valueAmount;
        internal int Amount = MinAmount;
        private string ItemAmount => $"{Amount}";
        private Vector2 AmountScale => Scale * AmountScaleConst;
        private string ValueDisplay => $"{_valueAmount}";
        private Vector2 ValueScale => Scale * ValueScaleConst;
        private readonly Vector2 _valuePosition;
        /// <summary>
        /// The offset is scaled together with the box. At Scale 1 the value scale is 0.7, so
        /// (0,150) puts the value 105 px below Position.
        /// </summary>
        private Vector2 ValuePosition => Position + _valuePosition * ValueScale;
        private readonly Texture2D _coinIcon;
        private Vector2 CoinScale => Scale * CoinScaleConst;
        private readonly Vector2 _coinPosition;
        /// <summary>
        /// The coin sits to the left of the value text. For a 40 px wide coin texture,
        /// _coinPosition.X is -(40 × 1.5 × 0.5) = -30. At Scale 1 the coin scale is 0.5, so the
        /// coin is drawn 15 px left of and 5 px above ValuePosition.
        /// </summary>
        private Vector2 CoinPosition => ValuePosition + _coinPosition * CoinScale;
        internal float GoldValueModifier = 1.0f;
        /// <summary>
        /// The unit price is rounded before it is multiplied by Amount. Math.Round rounds halves to
        /// even: a unit price of 5 with modifier 2.1 gives 10.5, which becomes 10, so 3 items cost
        /// 30.
        /// </summary>
        internal int ItemGoldValue
            => (int)(System.Math.Round(TargetItem.GoldValue * GoldValueModifier) * Amount);

        #endregion

        #region Constructor

        public AlertBoxSetAmount(TelleraMainGame game, Item item, NpcObject user, string actionText)
            : base(game, "", "", item)
        {
            User = user;
            TargetItem = item;
            Title = "";
            SubTitle = "";
            Description = "";
            SubDescription = "";
            LowerButtonLeft.Text = actionText;
            // Cleared because the buy and sell subclasses play their own coin or deny sound inside
            // their actions.
            LowerButtonLeft.ClickSound = null;

            // Matches on Key, not on object identity, so separate inventory entries of the same
            // item all count.
            foreach (var inventoryItem in user.GetItemInventory().Where(inventoryItem => inventoryItem.Key == item.Key))
            {
                _maxItemAmount += inventoryItem.Amount;
            }

            var standard = game.Textures["ButtonRound"];
            var iconScale = new Vector2(1.5f);
            _coinIcon = TelleraGame.Textures["CoinButton"];
            _coinPosition = new Vector2(-(_coinIcon.Width * iconScale.X * CoinScaleConst), -10);
            _valuePosition = new Vector2(0, 150);
            var offset = new Vector2(100, 0);
            // Minus goes 100 px left of centre and plus 100 px right, both 10 px above Position.
            // They are drawn just in front of the box through the same text depth offset.
            var position = Position + new Vector2(-offset.X, -10);
            _lessButton = new ButtonObject(TelleraGame, position, standard)
            {
                LayerDepth = LayerDepth - TextLayerDepthAlteration,
                SpriteIcon = game.Textures["ButtonIconMinus"],
                ClickSound = game.SoundEffects["DenySound"],
            };
            _lessButton.ExplodeObject();
            AddToObjectList(_lessButton);

            position = Position + new Vector2(offset.X, -10);
            _moreButton = new ButtonObject(TelleraGame, position, standard)
            {
                LayerDepth = LayerDepth - TextLayerDepthAlteration,
                SpriteIcon = game.Textures["ButtonIconPlus"]
            };
            _moreButton.ExplodeObject();
            AddToObjectList(_moreButton);

            ShowLowerButtonLeft();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Manually sets the max item amount for when items are not in a users inventory.
        /// </summary>
        public void ManualItemAmount(int amount)
        {
            _maxItemAmount = amount;
        }

        /// <summary>
        /// Decrease the item amount per click, and limit the amounts lower bound.
        /// </summary>
        private void LessButtonAction()
        {
            // Polled every frame. Amount changes by one step only on a frame when the button
            // reports ActionComplete.
            if (_lessButton == null) return;
            if (!_lessButton.ActionComplete) return;
            Amount--;
            // Keeps Amount at 1 or more: from 1, a minus click gives 0, which is reset to 1.
            if (Amount < 1)
                Amount = 1;
        }

        /// <summary>
        /// Increase amount per click, and limit the amounts upper bound.
        /// </summary>
        private void MoreButtonAction()
        {
            if (_moreButton == null) return;
            if (!_moreButton.ActionComplete) return;
            Amount++;
            // Caps Amount at the inventory total: with 4 owned, a click at 4 gives 5, which is
            // reset to 4.
            if (Amount > _maxItemAmount)
                Amount = _maxItemAmount;
        }

        /// <summary>
        /// Only closes the box. Buy and Sell do their trade first and then call this.
        /// </summary>
        protected override void LowerButtonLeftAction()
        {
            DismissAlertBox();
        }
        
        public override void Update(GameTime gameTime)
        {
            // The value is computed before this frame's clicks are applied, so a new Amount shows
            // its price from the next Update.
            _valueAmount = ItemGoldValue;
            LessButtonAction();
            MoreButtonAction();
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Item Amount
            spriteBatch.DrawString(GameHost.GameFont, ItemAmount, Position, GameColours.TextColour, 0,
                TextureCalculator.TextCentre(GameHost.GameFont, ItemAmount), AmountScale, 
                SpriteEffects.None, LayerDepth - TextLayerDepthAlteration);

            // Coin Icon
            spriteBatch.Draw(_coinIcon, CoinPosition, TextureCalculator.TextureRectangle(_coinIcon), Color.White,
                0, TextureCalculator.GetOrigin(_coinIcon, TextureCalculator.Origin.Centre), CoinScale,
                SpriteEffects.None, LayerDepth - 0.001f);
            
            // Item Gold Value
            var textSize = GameHost.GameFont.MeasureString(ValueDisplay);
            // The origin centres the text only vertically. The value is left-aligned at
            // ValuePosition, with the coin drawn to its left.
            var adjustment = new Vector2(0, textSize.Y / 2);
            spriteBatch.DrawString(GameHost.GameFont, ValueDisplay, ValuePosition, new Color(143, 112, 34), 0, 
                adjustment, ValueScale, SpriteEffects.None, LayerDepth - TextLayerDepthAlteration);

            // Buttons and AlertBox Graphics
            base.Draw(gameTime, spriteBatch);
        }

        #endregion
    }
}

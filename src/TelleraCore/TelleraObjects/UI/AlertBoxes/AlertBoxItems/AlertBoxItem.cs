using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.User;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxSetAmount;


namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxItems
{
    /// <summary>
    /// Bag item box: the left button opens a sell-amount prompt and the right button uses the item.
    /// Both close this box.
    /// </summary>
    public class AlertBoxItem : AlertBox
    {
        #region Fields & Properties

        /// <summary>
        /// The selected item, initially the item passed into the constructor.
        /// </summary>
        protected Item SelectedItem;
        protected CreatureObject Creature;
        protected UserObject User;
        internal const string SellText = "Sell";

        #endregion
        #region Constructor

        /// <summary>
        /// An alert box that is used for the main bag.
        /// </summary>
        public AlertBoxItem(TelleraMainGame game, Item item, string description, string name, 
            string subTitle) : base(game, description, name, subTitle, item)
        {
            SetDefaultProperties(item);
        }

        /// <summary>
        /// An alert box that is used for the main bag.
        /// </summary>
        public AlertBoxItem(TelleraMainGame game, Item item)
            : base(game, item)
        {
            SetDefaultProperties(item);
        }

        private void SetDefaultProperties(Item item)
        {
            LowerButtonLeft.Text = SellText;
            SelectedItem = item;
            Creature = DataManager.Creature;
            User = DataManager.User;
        }

        /// <summary>
        /// Show a sell prompt for choosing the amount of the item to sell.
        /// </summary>
        private static void ShowSellPrompt(TelleraMainGame game, UserObject user, Item item)
        {
            var alertBoxSetAmount = new AlertBoxSetAmountSell(game, item, user);
            NotificationManager.AddNotification(NotificationManager.NotifcationTypes.BagItem, alertBoxSetAmount);
        }
        
        #endregion
        #region Methods

        /// <summary>
        /// Show the sell prompt for the selected item and dismiss this alert box.
        /// </summary>
        protected override void LowerButtonLeftAction()
        {
            // The sell prompt is queued before this box closes, so the notification replaces it.
            ShowSellPrompt(TelleraGame, User, SelectedItem);
            DismissAlertBox();
            base.LowerButtonLeftAction();
        }

        /// <summary>
        /// Does nothing here; subclasses override it to give the right button its meaning.
        /// </summary>
        protected virtual void UseItem()
        {
        }

        /// <summary>
        /// Use the item and dismiss this alert box.
        /// </summary>
        protected override void LowerButtonRightAction()
        {
            UseItem();
            DismissAlertBox();
            base.LowerButtonRightAction();
        }

        #endregion
    }
}

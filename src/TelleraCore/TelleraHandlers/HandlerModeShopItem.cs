using Tellera.GameFramework.FrameworkManagers;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxSetAmount;
using Microsoft.Xna.Framework;

namespace Tellera.TelleraCore.TelleraHandlers
{
    /// <summary>
    /// Runs the shop quantity dialog, showing a gold or space warning and reopening the dialog
    /// after the warning is dismissed.
    /// </summary>
    internal class HandlerModeShopItem : TelleraHandlerBase
    {
        private readonly Item _item;
        private readonly TelleraObjects.NpcObject _user;
        private AlertBoxSetAmountBuy _alertBoxAmmount;
        private UiBox _notEnoughSpaceAlertBox;
        private UiBox _notEnoughGoldAlertBox;

        public HandlerModeShopItem(TelleraMainGame game, Item item, TelleraObjects.NpcObject user)
          : base(game)
        {
            // Play is paused for as long as this dialog is open.
            GameActionManager.PauseGame();
            this._item = item;
            this._user = user;
            this._alertBoxAmmount = HandlerModeShopItem.ConstructAlertBoxSetAmmountBuy(game, item, user);
            // Both warnings are built up front so Update can check their dismissed flags before
            // either has been shown.
            this._notEnoughSpaceAlertBox = NotificationManager.GenerateBagFullNotification(game);
            this._notEnoughGoldAlertBox = NotificationManager.GenerateNotEnoughGoldNotification(this.TelleraGame);
            game.GameObjects.Add(_alertBoxAmmount);
        }

        private static AlertBoxSetAmountBuy ConstructAlertBoxSetAmmountBuy(TelleraMainGame game, Item item, TelleraObjects.NpcObject user)
        {
            AlertBoxSetAmountBuy alertBoxSetAmountBuy = new AlertBoxSetAmountBuy(game, item, user);
            // The dialog opens with a quantity of 10.
            alertBoxSetAmountBuy.ManualItemAmount(10);
            return alertBoxSetAmountBuy;
        }

        private void ReactivateSetAmmount(TelleraMainGame game)
        {
            this._alertBoxAmmount = HandlerModeShopItem.ConstructAlertBoxSetAmmountBuy(game, this._item, this._user);
            game.GameObjects.Add(this._alertBoxAmmount);
        }

        public override void Update(GameTime gameTime)
        {
            if (this._alertBoxAmmount.AlertBoxDismissed)
            {
                // Gold shortage is checked before space, so only one warning shows.
                if (this._alertBoxAmmount.NotEnoughGold)
                {
                    this._notEnoughGoldAlertBox = NotificationManager.GenerateNotEnoughGoldNotification(this.TelleraGame);
                    HandlerModeShopItem.ShowAlertBox(this.TelleraGame, this._notEnoughGoldAlertBox);
                }
                else if (this._alertBoxAmmount.NotEnoughSpace)
                {
                    this._notEnoughSpaceAlertBox = NotificationManager.GenerateBagFullNotification(this.TelleraGame);
                    HandlerModeShopItem.ShowAlertBox(this.TelleraGame, this._notEnoughSpaceAlertBox);
                }
                else
                {
                    this.DismissHandler();
                }
            }
            // A warning's dismissal reads true only once, so the dialog is rebuilt once after the
            // warning closes.
            if (this._notEnoughGoldAlertBox.AlertBoxDismissed)
                this.ReactivateSetAmmount(this.TelleraGame);
            if (this._notEnoughSpaceAlertBox.AlertBoxDismissed)
                this.ReactivateSetAmmount(this.TelleraGame);
            base.Update(gameTime);
        }
    }
}

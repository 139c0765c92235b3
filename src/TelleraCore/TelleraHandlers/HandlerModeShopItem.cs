/*
 * Runs a shop purchase: it pauses the game and shows a set-amount buy box. When that box is
 * dismissed, a warning is shown if gold or bag space ran short; otherwise the handler dismisses
 * itself. Closing a warning builds a fresh buy box so the user can try again. Both warnings are
 * created in the constructor, so Update's dismissal checks never read null.
 */
using Tellera.GameFramework.FrameworkManagers;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxSetAmount;
using Microsoft.Xna.Framework;

namespace Tellera.TelleraCore.TelleraHandlers
{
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
            // The game is paused here, and this handler never unpauses it.
            GameActionManager.PauseGame();
            _item = item;
            _user = user;
            _alertBoxAmmount = ConstructAlertBoxSetAmmountBuy(game, item, user);
            _notEnoughSpaceAlertBox = NotificationManager.GenerateBagFullNotification(game);
            _notEnoughGoldAlertBox = NotificationManager.GenerateNotEnoughGoldNotification(TelleraGame);
            game.GameObjects.Add(_alertBoxAmmount);
        }

        private static AlertBoxSetAmountBuy ConstructAlertBoxSetAmmountBuy(TelleraMainGame game, Item item, TelleraObjects.NpcObject user)
        {
            AlertBoxSetAmountBuy alertBoxSetAmountBuy = new AlertBoxSetAmountBuy(game, item, user);
            alertBoxSetAmountBuy.ManualItemAmount(10);
            return alertBoxSetAmountBuy;
        }

        /// <summary>
        /// Replaces the dismissed buy box with a fresh one built from the same item and NPC.
        /// </summary>
        private void ReactivateSetAmmount(TelleraMainGame game)
        {
            _alertBoxAmmount = ConstructAlertBoxSetAmmountBuy(game, _item, _user);
            game.GameObjects.Add(_alertBoxAmmount);
        }

        public override void Update(GameTime gameTime)
        {
            if (_alertBoxAmmount.AlertBoxDismissed)
            {
                // Gold is checked before space, so only the gold warning appears when both are
                // short.
                if (_alertBoxAmmount.NotEnoughGold)
                {
                    // A new warning is built each time, replacing the field so the dismissal check
                    // below watches the box now shown.
                    _notEnoughGoldAlertBox = NotificationManager.GenerateNotEnoughGoldNotification(TelleraGame);
                    ShowAlertBox(TelleraGame, _notEnoughGoldAlertBox);
                }
                else if (_alertBoxAmmount.NotEnoughSpace)
                {
                    _notEnoughSpaceAlertBox = NotificationManager.GenerateBagFullNotification(TelleraGame);
                    ShowAlertBox(TelleraGame, _notEnoughSpaceAlertBox);
                }
                else
                {
                    // A purchase with enough gold and space ends the handler.
                    DismissHandler();
                }
            }
            // A warning's dismissal reads true only once, so the dialog is rebuilt once after the
            // warning closes.
            if (_notEnoughGoldAlertBox.AlertBoxDismissed)
                ReactivateSetAmmount(TelleraGame);
            if (_notEnoughSpaceAlertBox.AlertBoxDismissed)
                ReactivateSetAmmount(TelleraGame);
            base.Update(gameTime);
        }
    }
}

/*
 * Alert box for an ordinary item, offering Sell and Craft. In crafting mode only Craft is offered,
 * and using the item places it in the selected crafting slot. In any other mode, using the item
 * opens a crafting menu.
 */
using Tellera.TelleraCore.TelleraHandlers;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI.Menus;

namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxItems
{
    internal class AlertBoxItemDefault : AlertBoxItem
    {
        private readonly HandlerBag.InventoryModes _bagMode;

        public AlertBoxItemDefault(TelleraMainGame game, Item item, HandlerBag.InventoryModes bagMode)
            : base(game, item)
        {
            _bagMode = bagMode;
            LowerButtonLeft.Text = SellText;
            LowerButtonRight.Text = "Craft";

            if (bagMode == HandlerBag.InventoryModes.Crafting)
            {
                ShowLowerButtonRight();
                return;
            }
            ShowBothLowerButtons();
        }

        protected override void UseItem()
        {
            // IncomingItem is set in every mode, before the branch on the bag mode.
            CraftingManager.IncomingItem = SelectedItem;
            switch (_bagMode)
            {
                case HandlerBag.InventoryModes.Crafting:
                    // Puts the item into the crafting slot that is currently selected;
                    // SelectedCraftingIndex has to fall within the range of StoredCraftingItems.
                    CraftingManager.StoredCraftingItems[CraftingManager.SelectedCraftingIndex] = SelectedItem;
                    HandlerBagNotifications.NotifyOfItemUse = true;
                    break;

                default:
                    // In any mode other than crafting, the menu opens in the Bag crafting context
                    // and is queued as a bag-item notification.
                    var menuCrafting = new MultipleSelectionMenuCrafting(TelleraGame, CraftingManager.CraftingContext.Bag);
                    NotificationManager.AddNotification(NotificationManager.NotifcationTypes.BagItem, menuCrafting);
                    break;
            }
        }
    }
}

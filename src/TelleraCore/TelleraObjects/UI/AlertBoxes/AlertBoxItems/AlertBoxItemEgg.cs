/*
 * Alert box for an egg item, offering Sell and Adopt; Sell is hidden while the current creature is
 * dead. When the creature is alive, Adopt queues a confirmation box with action ConfirmUse that
 * shows the creature's name and icon. When the creature is dead, the egg goes straight to
 * HandlerBagNotifications.UseItem.
 */
using Tellera.TelleraCore.TelleraHandlers;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.User;

namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxItems
{
    internal class AlertBoxItemEgg : AlertBoxItem
    {
        public AlertBoxItemEgg(TelleraMainGame game, Item item): base(game, item)
        {
            LowerButtonLeft.Text = SellText;
            LowerButtonRight.Text = "Adopt";

            if (DataManager.Creature.IsDead)
            {
                ShowLowerButtonRight();
                return;
            }
            ShowBothLowerButtons();
        }

        private static void ShowConfirmHatchPrompt(TelleraMainGame game, Item egg)
        {
            // The prompt's sub-description is the creature's name followed by a question mark, for
            // example "Rex?".
            var confirmMessage = string.Format("{0}?", DataManager.Creature.Name);
            var alertBox = new AlertBox(game, "Murder", "Really?", "")
            {
                SelectedItemAction = ItemAction.ConfirmUse,
                SubDescription = confirmMessage
            };
            alertBox.ShowCreatureIcon(DataManager.Creature);
            alertBox.ShowBothConfirmDismissButtons();

            NotificationManager.AddNotification(NotificationManager.NotifcationTypes.BagItem, alertBox);
        }

        private void TryToHatchEgg(TelleraMainGame game, UserObject user, CreatureObject creature, Item egg)
        {
            if (!DataManager.Creature.IsDead)
            {
                ShowConfirmHatchPrompt(game, egg);
                return;
            }
            HandlerBagNotifications.UseItem(game, user, creature, egg);
        }

        protected override void UseItem()
        {
            TryToHatchEgg(TelleraGame, User, Creature, SelectedItem);
            // base.UseItem runs after either branch, whether the prompt was queued or the egg was
            // used.
            base.UseItem();
        }

    }
}

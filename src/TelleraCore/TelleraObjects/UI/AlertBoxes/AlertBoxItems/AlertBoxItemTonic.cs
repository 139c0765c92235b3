/*
 * Alert box for a tonic item, offering Sell and Use; Use is hidden while the creature is dead.
 * When used, a dead creature gets an error box. If the tonic carries a Buff component and the
 * creature already has a buff, a ConfirmUse replacement prompt is queued. Otherwise the tonic goes
 * to HandlerBagNotifications.UseItem, and base.UseItem follows in every case.
 */
using Tellera.TelleraCore.TelleraHandlers;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.Items.ItemComponents;

namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxItems
{
    internal class AlertBoxItemTonic : AlertBoxItem
    {
        public AlertBoxItemTonic(TelleraMainGame game, Item item) : base(game, item)
        {
            LowerButtonLeft.Text = SellText;
            LowerButtonRight.Text = "Use";

            if (DataManager.Creature.IsDead)
            {
                ShowLowerButtonLeft();
                return;
            }
            ShowBothLowerButtons();
        }

        private static void TryToUseTonic(TelleraMainGame game, CreatureObject creature, NpcObject user, Item item)
        {
            // The creature is checked again at use time, regardless of which buttons the
            // constructor showed.
            if (creature.IsDead)
            {
                var alertBox = new AlertBox(game, "Your Tellera is dead!");
                NotificationManager.AddNotification(NotificationManager.NotifcationTypes.BagItem, alertBox);
                return;
            }
            var itemHasBuffComponent = ItemHasBuffComponent(item);
            var creatureIsBuffed = creature.IsBuffed;
            // Confirmation is needed only when both conditions hold; if either is false, the item
            // is used directly.
            if (itemHasBuffComponent && creatureIsBuffed)
            {
                ShowReplaceBuffPrompt(game, creature);
                return;
            }
            HandlerBagNotifications.UseItem(game, user, creature, item);
        }

        private static bool ItemHasBuffComponent(Item item)
        {
            foreach (var c in item.GetItemComponents())
            {
                // Stops at the first Buff component; an empty component list returns false.
                if (c.TypeOfComponent == ItemComponent.ItemComponents.Buff) { return true; }
            }
            return false;
        }

        private static void ShowReplaceBuffPrompt(TelleraMainGame game, CreatureObject creature)
        {
            // The prompt shows the current buff's description, so GetBuff has to return a buff
            // whenever IsBuffed is true.
            var buff = creature.GetBuff();
            var confirmMessage = buff.Description;
            var alertBox = new AlertBox(game, confirmMessage, "Replace Buff?");
            alertBox.ShowCreatureIcon(creature);
            alertBox.DescriptionScaleAlteration = 0.9f;
            alertBox.SelectedItemAction = ItemAction.ConfirmUse;
            alertBox.ShowBothConfirmDismissButtons();

            NotificationManager.AddNotification(NotificationManager.NotifcationTypes.BagItem, alertBox);
        }

        protected override void UseItem()
        {
            TryToUseTonic(TelleraGame, Creature, User, SelectedItem);
            base.UseItem();
        }
    }
}

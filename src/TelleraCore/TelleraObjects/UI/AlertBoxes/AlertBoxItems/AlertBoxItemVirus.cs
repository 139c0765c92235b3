/*
 * Alert box for a virus item whose Infect button teaches the creature the item's associated
 * ability; Infect is hidden while the creature is dead. Using the item checks that the ability is
 * new and fits, then moves it from the user's bag into the creature.
 */
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;

namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxItems
{
    internal class AlertBoxItemVirus : AlertBoxItem
    {
        public AlertBoxItemVirus(TelleraMainGame game, Item item) : base(game, item)
        {
            LowerButtonRight.Text = "Infect";

            if (!DataManager.Creature.IsDead)
            {
                ShowBothLowerButtons();
                return;
            }
            ShowLowerButtonLeft();
        }

        private static void TryToLearnAbility(TelleraMainGame game, NpcObject user, CreatureObject creature, Item item)
        {
            // The virus is refused if the creature already has the ability or has no room for one
            // more. Each refusal queues a message box and leaves the virus in the user's
            // inventory.
            if (creature.IsItemInInventory(item.GetAssociatedSkill()))
            {
                var alertBoxMessage = string.Format("{0} already knows this!", creature.Name);
                var alertBox = new AlertBox(game, alertBoxMessage);
                NotificationManager.AddNotification(NotificationManager.NotifcationTypes.BagItem, alertBox);
                return;
            }
            if (!creature.EnoughSpaceInInventory(item.GetAssociatedSkill(), 1))
            {
                var alertBox = new AlertBox(game, "Not enough room!");
                NotificationManager.AddNotification(NotificationManager.NotifcationTypes.BagItem, alertBox);
                return;
            }
            // Only after both checks pass is the virus removed from the user, the ability learned
            // and the mode set back to Tellera.
            user.RemoveItemFromInventory(item);
            creature.LearnAbility(item.GetAssociatedSkill());
            NavigationManager.SetModeToTellera();
        }

        protected override void UseItem()
        {
            TryToLearnAbility(TelleraGame, User, Creature, SelectedItem);
            base.UseItem();
        }
    }
}

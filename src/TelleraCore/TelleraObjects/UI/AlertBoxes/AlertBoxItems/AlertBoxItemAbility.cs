/*
 * Shows an ability from the bag with a Forget button on the left and an Equip or Unequip button on
 * the right. The right button goes through the inherited LowerButtonRightAction, which calls the
 * UseItem override here and then dismisses the box. That override either unequips and saves, or
 * queues a menu for picking an equip slot. The left button replaces the inherited sell flow: it
 * queues a confirmation alert and dismisses this box.
 */
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI.Menus;


namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxItems
{
    internal class AlertBoxItemAbility : AlertBoxItem
    {
        /// <summary>
        /// Read once in the constructor. If the creature's equip state changes while the box is
        /// open, the button labels and UseItem still follow this stored value.
        /// </summary>
        private readonly bool _isItemEquipped;

        public AlertBoxItemAbility(TelleraMainGame game, Item item)
            : base(game, item, item.Description, item.Name, item.SubTitle)
        {
            _isItemEquipped = DataManager.Creature.IsAbilityEquipped(item);
            LowerButtonLeft.ClickSound = game.SoundEffects["DenySound"];
            LowerButtonLeft.Text = "Forget";
            if (_isItemEquipped)
            {
                LowerButtonRight.ClickSound = game.SoundEffects["DenySound"];
                LowerButtonRight.Text = "Unequip";
            }
            else
                LowerButtonRight.Text = "Equip";
            ShowBothLowerButtons();
        }

        /// <summary>
        /// Show confirmation alert box for forgetting an ability.
        /// </summary>
        private void ShowConfirmForgetPrompt(TelleraMainGame game, CreatureObject creature)
        {
            var title = $"Forget {SelectedItem.Name}?";
            // This alert only carries ItemAction.ConfirmForget. Nothing in this class removes the
            // ability itself.
            var alert = new AlertBox(game, title, "Really?")
            {
                SelectedItemAction = ItemAction.ConfirmForget
            };
            alert.ShowCreatureIcon(creature);
            alert.ShowBothConfirmDismissButtons();
            NotificationManager.AddNotification(NotificationManager.NotifcationTypes.BagItem, alert);
        }

        private void ShowEquipMenu()
        {
            var equipMenu = new MultipleSelectionMenuAbilities(TelleraGame,
                SelectedItem);
            NotificationManager.AddNotification(NotificationManager.NotifcationTypes.BagItem, equipMenu);
        }

        private void UnequipItem(TelleraMainGame game, Item item)
        {
            DataManager.Creature.Unequip(item);
            // The unequip is written to the save file straight away, so it is not lost if the game
            // closes before the next save.
            DataManager.SaveFile();
        }

        protected override void UseItem()
        {
            if (_isItemEquipped)
                UnequipItem(TelleraGame, SelectedItem);
            else
                ShowEquipMenu();
            base.UseItem();
        }

        /// <summary>
        /// Does not call base, so the inherited sell prompt is never queued for an ability.
        /// </summary>
        protected override void LowerButtonLeftAction()
        {
            ShowConfirmForgetPrompt(TelleraGame, Creature);
            DismissAlertBox();
        }
    }
}

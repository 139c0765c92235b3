/*
 * Alert box for a recipe item with a Learn button, which is hidden once the user knows the
 * recipe's OutputKey. Learn passes the item to HandlerBagNotifications.UseItem and then runs
 * base.UseItem.
 */
using Tellera.TelleraCore.TelleraHandlers;
using Tellera.TelleraCore.TelleraObjects.Items;

namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxItems
{
    internal class AlertBoxItemRecipe : AlertBoxItem
    {
        public AlertBoxItemRecipe(TelleraMainGame game, Item item) : base(game, item)
        {
            LowerButtonRight.Text = "Learn";

            if (User.KnowsRecipe(item.OutputKey))
            {
                ShowLowerButtonLeft();
                return;
            }
            ShowBothLowerButtons();
        }

        protected override void UseItem()
        {
            HandlerBagNotifications.UseItem(TelleraGame, User, Creature, SelectedItem);
            base.UseItem();
        }
    }
}

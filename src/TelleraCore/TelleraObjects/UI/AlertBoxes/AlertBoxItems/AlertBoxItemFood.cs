/*
 * Alert box for a food item: Sell is always shown and Use only while the creature is alive. Use
 * stores the item as FeedButtonItem, asks the creature to eat it and switches to ModeTellera.
 */
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraModes;
using Tellera.TelleraCore.TelleraObjects.Items;

namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxItems
{
    public class AlertBoxItemFood : AlertBoxItem
    {
        public AlertBoxItemFood(TelleraMainGame game, Item item): base(game, item)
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

        private void TryToFeed()
        {
            // FeedButtonItem is stored before TryToFeed and before the switch to ModeTellera.
            DataManager.FeedButtonItem = SelectedItem;
            DataManager.Creature.TryToFeed(SelectedItem);
            TelleraGame.SetGameMode<ModeTellera>();
        }

        protected override void UseItem()
        {
            // This override does not call base.UseItem.
            TryToFeed();
        }
    }
}

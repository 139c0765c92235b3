using Tellera.TelleraCore.TelleraObjects.Items;
using Microsoft.Xna.Framework;


namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxSetAmount
{
    /// <summary>
    /// Buying charges 2.1 times the item's gold value per unit.
    /// </summary>
    public class AlertBoxSetAmountBuy : AlertBoxSetAmount
    {
        /// <summary>
        /// Used when buying items from NPCs, will show the action of buying an item.
        /// </summary>
        public AlertBoxSetAmountBuy(TelleraMainGame game, Item item, NpcObject user) : base(game, item, user, "Buy")
        {
            GoldValueModifier = 2.1f;
            if (item.ClickSound != null)
            {
                item.ClickSound.Play();
            }
        }

        /// <summary>
        /// Handles the buying logic when buying items from NPCs.
        /// </summary>
        protected override void LowerButtonLeftAction()
        {
            // Gold is checked first, then inventory space. Either failure still closes the box,
            // with only a flag set.
            if (!User.HasEnoughGold(ItemGoldValue))
            {
                TelleraGame.SoundEffects["DenySound"].Play();
                NotEnoughGold = true;
            }
            else if (!User.EnoughSpaceInInventory(TargetItem, Amount))
            {
                TelleraGame.SoundEffects["DenySound"].Play();
                NotEnoughSpace = true;
            }
            else
            {
                TelleraGame.SoundEffects["CoinSound"].Play();
                User.BuyItem(TargetItem, ItemGoldValue, Amount);
                BuySuccess = true;
            }
            base.LowerButtonLeftAction();
        }
    }
}

using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.User;


namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxSetAmount
{
    public class AlertBoxSetAmountSell : AlertBoxSetAmount
    {
        /// <summary>
        /// Used when selling items to NPCs, will show a selling action.
        /// </summary>
        public AlertBoxSetAmountSell(TelleraMainGame game, Item item, NpcObject user)
            : base(game, item, user, "Sell")
        {
            // The sell price uses the badge gold alteration as its modifier.
            GoldValueModifier = 1.0f * UserBadgeData.GoldAlteration;
        }

        /// <summary>
        /// Handles the logic for selling items to NPCs.
        /// </summary>
        protected override void LowerButtonLeftAction()
        {
            TelleraGame.SoundEffects["CoinSound"].Play();
            // No checks are made before selling; the amount is already limited by what the user
            // holds.
            User.SellItem(TelleraGame, ItemGoldValue, TargetItem, Amount);
            SellSuccess = true;
            base.LowerButtonLeftAction();
        }
    }
}

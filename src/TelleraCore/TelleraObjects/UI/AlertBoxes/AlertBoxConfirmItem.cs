/*
 * Asks the player to confirm using an item on a creature. On confirm it applies the item and takes
 * one from the stack. It removes the item from the user's inventory once the amount drops to zero
 * or below, then runs the base confirm logic.
 */
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;

namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes
{
    class AlertBoxConfirmItem : AlertBox
    {
        readonly Item _item;
        readonly CreatureObject _creature;
        readonly NpcObject _user;

        public AlertBoxConfirmItem(TelleraMainGame game, string text, Item item, CreatureObject creature, NpcObject user) : base(game, text)
        {
            _item = item;
            _creature = creature;
            _user = user;
        }

        protected override void ConfirmAction()
        {
            //remove 1 of that item from inventory using it on the creature
            _item.UseItem();
            _item.UseItem(_creature);
            _item.Amount--;
            // Example: an amount of 1 drops to 0 and the item is removed, while 3 drops to 2 and
            // the item stays.
            if (_item.Amount <= 0)
            {
                _user.RemoveItemFromInventory(_item);
            }

            base.ConfirmAction();
        }
    }
}

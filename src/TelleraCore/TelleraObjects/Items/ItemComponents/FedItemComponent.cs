/*
 * Item component that raises the target's Fed stat by its Amount when used, then runs the base
 * hook, which does nothing.
 */
using Tellera.TelleraCore.TelleraObjects.Creature;

namespace Tellera.TelleraCore.TelleraObjects.Items.ItemComponents
{
    public class FedItemComponent : ItemComponent
    {
        public FedItemComponent(int amount) : base(ItemComponents.Fed, amount)
        {
        }

        public override void UseComponent(CreatureObject target)
        {
            target.Fed.IncreaseStat(Amount);
            base.UseComponent(target);
        }
    }
}

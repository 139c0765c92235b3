/*
 * Item component that lowers the target's Sickness stat by a fixed cure amount when used.
 */
using Tellera.TelleraCore.TelleraObjects.Creature;

namespace Tellera.TelleraCore.TelleraObjects.Items.ItemComponents
{
    internal class CureItemComponent : ItemComponent
    {
        //DATA
        private readonly int _cureAmount;

        /// <summary>
        /// The amount goes to its own field, so the inherited Amount stays 0.
        /// </summary>
        public CureItemComponent(int amount) : base(ItemComponents.Cure)
        {
            _cureAmount = amount;
        }

        public override void UseComponent(CreatureObject target)
        {
            target.Sickness.DecreaseStat(_cureAmount);
            base.UseComponent(target);
        }
    }
}

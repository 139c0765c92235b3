/*
 * Item component that heals a share of the target's maximum HP.
 */
using System;
using Tellera.TelleraCore.TelleraObjects.Creature;

namespace Tellera.TelleraCore.TelleraObjects.Items.ItemComponents
{
    public class HpItemComponent : ItemComponent
    {
        public HpItemComponent(int ammount) : base(ItemComponents.Hp, ammount)
        {
        }

        public override void UseComponent(CreatureObject target)
        {
            // Amount is in tenths of max HP: 3 on a max of 85 gives 25.5, which Math.Round rounds
            // to the even 26.
            double increaseAmmountTarget = Amount / 10.0;
            var increaseValue = (int)Math.Round(target.Hp.MaxStatValue * increaseAmmountTarget);

            target.Hp.IncreaseStat(increaseValue);
            base.UseComponent(target);
        }
    }
}

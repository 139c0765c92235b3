/*
 * Item component that, when used, attaches to the target creature a new CreatureBuff built from
 * its stat dictionary and stamped with the current time.
 */
using System.Collections.Generic;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.TelleraCore.TelleraObjects.Creature;

namespace Tellera.TelleraCore.TelleraObjects.Items.ItemComponents
{
    public class BuffItemComponent : ItemComponent
    {
        /// <summary>
        /// Amount becomes the sum of all buff values: a dictionary holding 2 and 3 gives 5.
        /// </summary>
        public BuffItemComponent(Dictionary<string, int> buffDictionary) : base(ItemComponents.Buff)
        {
            BuffDictionary = buffDictionary;
            foreach (var component in buffDictionary)
            {
                Amount += component.Value;
            }
        }

        public override void UseComponent(CreatureObject target)
        {
            var buff = GetBuff();
            target.AttachBuff(buff);
            base.UseComponent(target);
        }

        /// <summary>
        /// Builds a fresh buff on every call, so GetDescription constructs one just to read its
        /// text.
        /// </summary>
        public CreatureBuff GetBuff()
        {
            return new CreatureBuff(BuffDictionary, TimeCalculator.GetTimeNow());
        }

        public override string GetDescription()
        {
            return GetBuff().Description;
        }
        public List<string> GetTargetedStats()
        {
            var result = new List<string>();
            foreach (var buffStat in BuffDictionary)
            {
                result.Add(buffStat.Key);
            }
            return result;
        }
    }
}

/*
 * Common base for item components: holds a component type, an integer amount and an optional buff
 * dictionary, with a use hook that does nothing and a null description by default.
 */
using System.Collections.Generic;
using Tellera.TelleraCore.TelleraObjects.Creature;

namespace Tellera.TelleraCore.TelleraObjects.Items.ItemComponents
{
    public class ItemComponent : ItemComponentBase
    {
        public enum ItemComponents
        {
            Hp,
            Fed,
            Buff,
            Virus,
            Cure
        }

        internal int Amount;

        public Dictionary<string, int> BuffDictionary;

        /// <summary>
        /// Leaves TypeOfComponent at its default, Hp, the first enum value, and Amount at 0.
        /// </summary>
        internal ItemComponent()
        {
            
        }

        public ItemComponent(ItemComponents typeOfComponent)
        {
            TypeOfComponent = typeOfComponent;
        }

        public ItemComponent(ItemComponents typeOfComponent, int amount) : this(typeOfComponent)
        {
            Amount = amount;
        }

        public ItemComponents TypeOfComponent { get; private set; }

        public override void UseComponent(CreatureObject target)
        {
        }

        /// <summary>
        /// Returns null unless overridden; BuffItemComponent supplies a buff description.
        /// </summary>
        public virtual string GetDescription()
        {
            return null;
        }
    }
}

/*
 * Holds a creature's key, level and archetype as plain values. The second constructor takes them
 * from a CreatureObject and stores the archetype as the text of its ToString.
 */
using Tellera.TelleraCore.TelleraObjects.Creature;

namespace Tellera.TelleraCore.TelleraObjects
{
    public struct RebattleCreature
    {
        public string Key;
        public int Level;
        public string Archetype;

        public RebattleCreature(string key, int level, string archetype)
        {
            Key = key;
            Level = level;
            Archetype = archetype;
        }

        /// <summary>
        /// The archetype is kept as a string, so turning it back into the archetype type needs
        /// parsing.
        /// </summary>
        public RebattleCreature(CreatureObject creature) : this(creature.Key, creature.Level, creature.Archetype.ToString())
        {}
    }
}

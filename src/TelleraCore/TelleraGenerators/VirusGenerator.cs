/*
 * Creates virus items that each teach one ability. The ability comes from a creature's equipped
 * abilities, from every generic ability key, or from a key given directly. Each overload builds a
 * key pool, GenerateVirusFromPool picks one key through RandomNumberCalculator and reads that
 * ability item, and ConstructVirus wraps it into an ItemVirus.
 */
using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkContent;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.Items.ItemComponents;

namespace Tellera.TelleraCore.TelleraGenerators
{
    public static class VirusGenerator
    {
        const byte VirusValue = 50;

        /// <summary>
        /// The pool holds the Key of each equipped ability's value; a creature with no equipped
        /// abilities gives an empty pool, and indexing an empty list throws.
        /// </summary>
        public static ItemVirus GenerateVirus(TelleraMainGame game, CreatureObject creature)
        {
            List<string> possibleAbilities = new List<string>();
            foreach (var ability in creature.EquippedAbilities)
            {
                possibleAbilities.Add( ability.Value.Key);
            }

            return GenerateVirusFromPool(game, possibleAbilities);
        }

        public static ItemVirus GenerateVirus(TelleraMainGame game)
        {
            var possibleAbilities = GameFileAccess.GetAllAbilityGenericKeys(game);

            return GenerateVirusFromPool(game, possibleAbilities);
        }

        public static ItemVirus GenerateVirus(TelleraMainGame game, string skillKey)
        {
            return GenerateVirusFromPool(game, new List<string> { skillKey });
        }

        /// <summary>
        /// skillPool must contain at least one key; the chosen key is looked up with
        /// GameFileAccess.GetAbility.
        /// </summary>
        static ItemVirus GenerateVirusFromPool(TelleraMainGame game,List<string> skillPool)
        {
            var index = RandomNumberCalculator.RandomNext(skillPool.Count);
            var skillKey = skillPool[index];

            var skill = GameFileAccess.GetAbility(game,skillKey);

            return ConstructVirus(game, skill);
        }

        /// <summary>
        /// Names derive from the ability: Key "Bite" and Name "Bite" give key "BiteVirus", name
        /// "Bite Virus" and description "Teaches Bite". The icon colour and its target are both set
        /// to the same 80% green.
        /// </summary>
        static ItemVirus ConstructVirus(TelleraMainGame game, Item skill)
        {
            var key = string.Format("{0}Virus", skill.Key);
            var name = string.Format("{0} Virus", skill.Name);
            var description = string.Format("Teaches {0}", skill.Name);
            var virusComponent = new VirusItemComponent(skill.Key);
            var components = new List<ItemComponent> { virusComponent };
            var colour = GameColours.Green * .8f;
            return new ItemVirus(game, key, name, description, VirusValue, components)
            {
                SpriteIconColour = colour,
                SpriteIconColourTarget = colour
            };
        }
    }
}

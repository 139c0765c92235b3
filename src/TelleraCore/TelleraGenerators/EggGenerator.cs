/*
 * Creates egg items that all use the "Egg" texture. The first kind is a generic mystery egg worth
 * 100 that has no creature key. The second is an egg worth 250 that is named after a species and
 * carries its creature key. The creature overload just passes on that creature's key.
 */
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.DataAccess;

namespace Tellera.TelleraCore.TelleraGenerators
{
    public static class EggGenerator
    {
        private const string TextureNameConst = "Egg"; 
        
        public static ItemEgg GenerateEgg(TelleraMainGame game)
        {
            const string unknownSpecies = "Grumpchapon";

            return new ItemEgg(game, unknownSpecies,
                game.Textures[TextureNameConst],
                "A mysterious egg", 100);
        }

        public static ItemEgg GenerateEgg(TelleraMainGame game, string creatureKey)
        {
            var species = GameFileAccess.GetCreatureSpeciesBasedOnKey(creatureKey);
            // The name is the species looked up from the key, followed by the word "Egg".
            var name = string.Format("{0} Egg", species);

            return new ItemEgg(game, name,
                game.Textures[TextureNameConst],
                "Ready to hatch", 250, creatureKey);
        }

        public static ItemEgg GenerateEgg(TelleraMainGame game, CreatureObject creature)
        {
            return GenerateEgg(game, creature.Key);
        }
    }
}

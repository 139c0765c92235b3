/*
 * Makes enemy creatures, either at a requested level with a random species, or from a numeric
 * seed. The seed path runs the seed through Jumble and SliceJumble and uses the fractional part of
 * the result to pick the creature key and base level. With the same seed and key list it picks the
 * same species, but the level still gets a random nudge. Both paths end in ConstructEnemy. That
 * loads the creature, tops up its abilities when fewer than three are equipped, and scales its
 * stats by the user's badge alterations.
 */
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.User;
using Tellera.GameFramework.FrameworkCalculators;
using System;
using System.Linq;

namespace Tellera.TelleraCore.TelleraGenerators
{
    public static class CreatureGenerator
    {
        private static CreatureObject ConstructCreature(TelleraMainGame game, string key, int level)
        {
            var creature = GameFileAccess.GetCreature(game, key);
            
            // The level is assigned before abilities are generated and before FullyHeal, so both
            // run on a creature that already has its final level.
            creature.Name = creature.GetActualSpecies();
            creature.Level = level;

            creature.GenerateCreatureAbilities();

            creature.FullyHeal();

            return creature;
        }

        private static CreatureObject ConstructEnemy(TelleraMainGame game, int level, string key)
        {
            var enemy = ConstructCreature(game, key, level);

            // If fewer than three abilities are equipped, every generic ability is put into the
            // inventory and abilities are generated again from that inventory.
            if (enemy.EquippedAbilities.Count < 3)
            {
                var itemsAvailable = GameFileAccess.GetAbilityGenericAll(game);
                foreach (var ability in itemsAvailable)
                {
                    enemy.AddItemToInventory(ability);
                }

                enemy.GenerateCreatureAbilities();
            }

            // Each badge stat alteration is applied as a percentage to the matching stat. Keys for
            // which this creature has no stat are skipped.
            foreach (var item in UserBadgeData.StatAlterations)
            {
                var creatureStat = StatManager.GetRelevantStat(enemy, item.Key);

                if (creatureStat == null)
                {
                    continue;
                }

                creatureStat.AlterStatByPercentage(item.Value);
            }

            return enemy;
        }

        /// <summary>
        /// Divides by 10 to the power of half the number of times the value can be divided by 10
        /// before falling below 10. For example, 274500576 can be divided 8 times, so the divisor
        /// is 10^4 and the result is 27450.0576. Values below 10 come back unchanged.
        /// </summary>
        private static double SliceJumble(double jumbled)
        {
            var sliced = jumbled;

            var numExponent = 0;
            while (sliced >= 10)
            {
                sliced /= 10;
                numExponent += 1;
            }

            var slicingExponent = Convert.ToSingle(numExponent)/2;
            var slicingNumber = Math.Pow(10, slicingExponent);

            return jumbled/slicingNumber;
        }

        private static double Jumble(long seed, long a, long b, long c)
        {
            // Zero factors are changed to 1, so the division by b*c can never divide by zero.
            if (a == 0)
            {
                a = 1;
            }

            if (b == 0)
            {
                b = 1;
            }

            if (c == 0)
            {
                c = 1;
            }

            // This is long division, which truncates before multiplying by c*a². The result is
            // therefore a whole number, and the fractional part used later comes only from
            // SliceJumble.
            var x = seed/(b*c);
            var y = c*(a*a);

            return x*y;
        }

        private static double GenerateNumberFromJumbled(double jumbled, int maxNumber)
        {
            // Keeps only the fractional part, scaled into the range 0 to maxNumber; callers
            // truncate it to an index or level. For example, 27450.0576 with maxNumber 40 gives
            // 2.304.
            var remainder = jumbled - Math.Truncate(jumbled);

            remainder = remainder*maxNumber;

            return remainder;
        }

        /// <summary>
        /// a keeps the seed's leading digits, reduced below 1000; b is the last two digits and c
        /// the last three. For seed 1234567: a=123, b=67, c=567, x=1234567/37989=32,
        /// y=567×15129=8578143, and the jumble is 274500576.
        /// </summary>
        private static double JumbleCreature(long seed)
        {
            var a = seed;
            while (a >= 1000)
            {
                a /= 10;
            }

            var b = seed%100;
            var c = seed%1000;

            var jumbled = Jumble(seed, a, b, c);

            return SliceJumble(jumbled);
        }

        /// <summary>
        /// Uses the same scheme as JumbleCreature, but a is reduced below 100 and b and c swap
        /// roles. For seed 1234567: a=12, b=567, c=67.
        /// </summary>
        private static double JumbleLevel(long seed)
        {
            var a = seed;
            while (a >= 100)
            {
                a /= 10;
            }

            var b = seed%1000;
            var c = seed%100;

            var jumbled = Jumble(seed, a, b, c);

            return SliceJumble(jumbled);
        }

        private static string GenerateCreatureKey(TelleraMainGame game, long seed)
        {
            var creatures = GameFileAccess.GetAllCreatureKeys(game);

            var creature = JumbleCreature(seed);

            var fromCreature = GenerateNumberFromJumbled(creature, creatures.Count);

            // Casts the scaled fraction to an index, so a fraction of 0.0576 with 40 keys picks
            // index 2.
            return creatures[(int)fromCreature];
        }

        private static int GenerateCreatureLevel(int maxLevel, long seed)
        {
            var level = JumbleLevel(seed);
            var enemyLevel = (int)GenerateNumberFromJumbled(level, maxLevel);

            return RandomizeEnemyLevel(enemyLevel);
        }

        private static int RandomizeEnemyLevel(int level)
        {
            // Adds a small random offset from RandomNext(-1, 2), then scales by the badge's enemy
            // level factor and rounds. The result is clamped to the range 1 to MaxCreatureLevel.
            // For example, 10 + 1 with a factor of 1.2 gives 13.
            level += RandomNumberCalculator.RandomNext(-1,2);
            level = (int)Math.Round(level*UserBadgeData.EnemyLevelAlteration);
            if (level <= 0)
            {
                level = 1;
            }

            if (level > StatManager.MaxCreatureLevel)
            {
                level = StatManager.MaxCreatureLevel;
            }

            return level;
        }

        public static CreatureObject GenerateEnemy(TelleraMainGame game, int level)
        {
            // The requested level is randomized the same way as a seeded level, and the species is
            // drawn at random from game data.
            level = RandomizeEnemyLevel(level);
            var newKey = GameFileAccess.GetRandomCreatureKey(game);

            return ConstructEnemy(game, level, newKey);
        }

        public static CreatureObject GenerateEnemy(TelleraMainGame game, long seed)
        {
            // The seed fixes the base level and the species, but RandomizeEnemyLevel still adds
            // random variation to the level.
            var level = GenerateCreatureLevel(StatManager.MaxCreatureLevel, seed);
            var newKey = GenerateCreatureKey(game, seed);

            return ConstructEnemy(game, level, newKey);
        }
    }
}

/*
 * Computes experience points for feeding, cleaning, battle and desire events. Each public method
 * draws a random base and takes the matching multiplier from UserBadgeData. CalculateXp then
 * combines them with a happiness bonus into a whole number of at least XpMin.
 */
using System;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkContent;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.User;

namespace Tellera.TelleraCore.TelleraGenerators
{
    public static class XpGenerator
    {

        const byte XpMin = 1;

        /// <summary>
        /// The result is ceil(base × 1 × happiness × mult × badge / 7), raised to XpMin if lower.
        /// Happiness above 8 gives ×1.5: base 12, happiness 9 and a badge factor of 1 give
        /// ceil(18/7) = 3, while base 2 at lower happiness gives ceil(2/7) = 1.
        /// </summary>
        static int CalculateXp(CreatureObject creature, float xpBase, float xpMultBase, float xpMultBadge)
        {
            var statRelationship = 1;

            float happinessBonus = 1;

            if (creature.Happiness.GetValue() > 8)
            {
                happinessBonus = 1.5f;
            }

            int monsterXp = (int)Math.Ceiling((xpBase*statRelationship*happinessBonus*xpMultBase*xpMultBadge)/7);

            if (monsterXp <= XpMin)
            {
                monsterXp = XpMin;
            }

            return monsterXp;
        }

        static int GenerateXp(CreatureObject creature, int xpBase, float xpMultBadge)
        {
            int xpMultBase = 1;
            return CalculateXp(creature, xpBase, xpMultBase, xpMultBadge);
        }

        public static int GenerateXpFed(CreatureObject creature)
        {
            var xpBase = RandomNumberCalculator.RandomNext(10, 15);
            var xpMultBadge = UserBadgeData.XpGainAlterationFed;

            return GenerateXp(creature, xpBase, xpMultBadge);
        }

        public static int GenerateXpHygine(CreatureObject creature)
        {
            int xpBase = RandomNumberCalculator.RandomNext(1, 5);
            float xpMultBadge = UserBadgeData.XpGainAlterationHygine;

            return GenerateXp(creature, xpBase, xpMultBadge);
        }

        /// <summary>
        /// The multiplier is the enemy level halved with integer division and raised to 1 below
        /// level 4: level 7 gives 3, so base 70 with no other bonus gives 210/7 = 30.
        /// </summary>
        public static int GenerateXpBattle(CreatureObject creature, CreatureObject enemy)
        {
            int xpBase = RandomNumberCalculator.RandomNext(50, 100);

            int xpMultBase = enemy.Level/2;

            if (xpMultBase <= 1)
            {
                xpMultBase = 1;
            }

            float xpMultBadge = UserBadgeData.XpGainAlterationBattle;

            return CalculateXp(creature, xpBase, xpMultBase, xpMultBadge);
        }

        /// <summary>
        /// Passes the creature as its own enemy, so its own level sets the multiplier and the
        /// battle badge alteration applies.
        /// </summary>
        public static int GenerateXpDesire(CreatureObject creature)
        {
            return GenerateXpBattle(creature, creature);            
        }
    }
}

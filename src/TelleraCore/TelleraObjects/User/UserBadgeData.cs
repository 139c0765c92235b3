/*
 * Holds process-wide badge modifiers for gold, care timers, experience gain, enemy level and
 * stats, and loot rolls. Every field is static, so all code reads and writes one shared set no
 * matter which instance it uses. The float modifiers start at 1 and the loot roll ones at 0.
 */
using System.Collections.Generic;

namespace Tellera.TelleraCore.TelleraObjects.User
{
    public struct UserBadgeData
    {
        public static float GoldAlteration = 1f;
        public static float TimerFedAlteration = 1f;
        public static float TimerHygineAlteration = 1f;
        public static float XpGainAlterationBattle = 1f;
        public static float XpGainAlterationFed = 1f;
        public static float XpGainAlterationHygine = 1f;
        public static float EnemyLevelAlteration = 1f;
        public static int LootRollAlterationBattle = 0;
        public static int LootRollAlterationAdventure = 0;
        public static float EnemyAttackAlteration = 1f;
        public static float EnemyDefenceAlteration = 1f;
        /// <summary>
        /// Per-stat modifiers are keyed by name and start empty.
        /// </summary>
        public static Dictionary<string, float> StatAlterations = new Dictionary<string, float>();
    }
}

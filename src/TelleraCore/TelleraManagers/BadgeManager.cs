/*
 * Keeps the user's badge state and adds up the modifiers that badges apply. GetAllBadges loads
 * every badge definition and stamps each with the user's unlocked and activated flags.
 * CheckUserForBadgeUnlock builds on it to unlock each locked badge whose stat target has been
 * reached, showing a notification for each and saving the user once. The Alter and enemy-stat
 * methods add to running totals in UserBadgeData, so repeated calls stack and negative values
 * subtract.
 */
using System.Collections.Generic;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.User;
using Tellera.GameFramework.FrameworkCalculators;

namespace Tellera.TelleraCore.TelleraManagers
{
    public static class BadgeManager
    {
        public static byte FedMinValue = 6;
        public static byte HygineMinValue = 6;

        /// <summary>
        /// Both flags are overwritten for every badge, so values already on the loaded objects do
        /// not matter. A locked badge is always reported as not activated, even if the user records
        /// it as activated.
        /// </summary>
        public static List<ItemBadge> GetAllBadges(TelleraMainGame game)
        {
            var badgeList = GameFileAccess.GetBadgesAll(game);
            var user = DataManager.User;
            foreach (var itemBadge in badgeList)
            {
                if (user.IsBadgeUnlocked(itemBadge.Key))
                {
                    itemBadge.Unlocked = true;
                    if (user.IsBadgeActivated(itemBadge.Key))
                    {
                        itemBadge.Activated = true;
                    }
                    else
                    {
                        itemBadge.Activated = false;
                    }
                }
                else
                {
                    itemBadge.Activated = false;
                    itemBadge.Unlocked = false;
                }
            }
            return badgeList;
        }

        /// <summary>
        /// Additive: two calls with 0.1 raise the gold alteration by 0.2.
        /// </summary>
        public static void AlterGoldGain(float percentage)
        {
            UserBadgeData.GoldAlteration += percentage;
        }

        public static void AlterTimerFed(float percentage)
        {
            UserBadgeData.TimerFedAlteration += percentage;
        }

        public static void AlterTimerHygine(float percentage)
        {
            UserBadgeData.TimerHygineAlteration += percentage;
        }

        public static void AlterXpGainBattle(float percentage)
        {
            UserBadgeData.XpGainAlterationBattle += percentage;
        }

        public static void AlterXpGainFed(float percentage)
        {
            UserBadgeData.XpGainAlterationFed += percentage;
        }

        public static void AlterXpGainHygine(float percentage)
        {
            UserBadgeData.XpGainAlterationHygine += percentage;
        }

        /// <summary>
        /// Converts to whole percentage points and truncates, so 0.25 becomes 25 and any fraction
        /// below one point is dropped.
        /// </summary>
        public static void AlterLootPercentageBattle(float percentage)
        {
            var checkPercent = 100*percentage;
            UserBadgeData.LootRollAlterationBattle += (int)checkPercent;
        }

        public static void AlterLootPercentageAdventure(float percentage)
        {
            var checkPercent = 100*percentage;
            UserBadgeData.LootRollAlterationAdventure += (int)checkPercent;
        }

        public static void AlterEnemyLevel(float percentage)
        {
            UserBadgeData.EnemyLevelAlteration += percentage;
        }

        public static void AlterEnemyAttackValue(float percentage)
        {
            UserBadgeData.EnemyAttackAlteration += percentage;
        }

        public static void AlterEnemyDefenceValue(float percentage)
        {
            UserBadgeData.EnemyDefenceAlteration += percentage;
        }

        /// <summary>
        /// Both go through AlterEnemyStat; DecreaseEnemyStat passes the negated value.
        /// </summary>
        public static void IncreaseEnemyStat(string stat, float percentage)
        {
            AlterEnemyStat(stat, percentage);
        }

        public static void DecreaseEnemyStat(string stat, float percentage)
        {
            AlterEnemyStat(stat, -percentage);
        }

        /// <summary>
        /// The first use of a stat creates its entry with the given value; later uses add to it.
        /// </summary>
        private static void AlterEnemyStat(string stat, float percentage)
        {
            if (UserBadgeData.StatAlterations.ContainsKey(stat))
            {
                UserBadgeData.StatAlterations[stat] += percentage;
            }
            else
            {
                UserBadgeData.StatAlterations.Add(stat, percentage);
            }
        }

        /// <summary>
        /// Already unlocked badges are skipped, so each badge triggers one notification when it
        /// unlocks. The user is saved once after the loop, and only if something was unlocked.
        /// </summary>
        public static void CheckUserForBadgeUnlock(TelleraMainGame game, UserObject user)
        {
            var badgeList = GetAllBadges(game);
            var save = false;
            foreach (var itemBadge in badgeList)
            {
                if (itemBadge.Unlocked)
                {
                    continue;
                }
                if (!CheckIfBadgeUnlockConditionsAreMet(itemBadge))
                {
                    continue;
                }
                user.UnlockBadge(itemBadge.Key);
                NotificationManager.ShowPinNotification(game, itemBadge);
                save = true;
            }
            if (save)
            {
                DataManager.SaveUser();
            }
        }

        /// <summary>
        /// Counter targets pass when the user stat reaches the amount. CreatureFed and
        /// CreatureHygine pass when the TotalDays from TimeCalculator.Compare, between now and the
        /// time the stat fell below its minimum, reaches the amount. Any other target returns
        /// false, so such a badge cannot unlock here.
        /// </summary>
        private static bool CheckIfBadgeUnlockConditionsAreMet(ItemBadge badge)
        {
            var unlockTarget = badge.UnlockTarget;
            var unlockAmount = badge.UnlockAmmount;
            var currentTime = TimeCalculator.GetTimeNow();

            switch (unlockTarget)
            {
                case "TotalCreaturesDefeated":
                    return UserStats.TotalCreaturesDefeated >= unlockAmount;
                case "PhysicalAttacks":
                    return UserStats.PhysicalAttacksUsed >= unlockAmount;
                case "MagicalAttacks":
                    return UserStats.MagicalAttacksUsed >= unlockAmount;
                case "BuffsUsed":
                    return UserStats.BuffsUsed >= unlockAmount;
                case "CreatureFed":

                    var fedCheck = TimeCalculator.Compare(currentTime, UserStats.TimeFedBelowMin);
                    return fedCheck.TotalDays >= unlockAmount;
                case "CreatureHygine":
                    var hygieneCheck = TimeCalculator.Compare(currentTime, UserStats.TimeHygineBelowMin);
                    return hygieneCheck.TotalDays >= unlockAmount;
                default:
                    return false;
            }
        }
    }
}

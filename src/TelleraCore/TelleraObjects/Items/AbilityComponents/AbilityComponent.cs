/*
 * Base class for combat ability effects. It holds the tuning fields shared by all effects, the
 * virtual hooks that subclasses override, and static helpers that the subclasses call.
 * ApplyComponent runs when the ability is used. CheckIfComponentIsActive(source, target) is the
 * per-turn hook that timed subclasses use to count Turns down while ComponentActive is set.
 * ResolveComponent ends an effect and clears its state. Damage is computed by DamageValue from
 * level, attack stat, defence, random rolls and badge multipliers, then ApplyDamage lowers Hp and
 * shows hit feedback. Stat effects go through AlterStat and ApplyStatChange, which add a bonus,
 * show a notification and tint the creature on drops.
 */
using System;
using System.Collections.Generic;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkContent;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items.ItemComponents;
using Tellera.TelleraCore.TelleraObjects.User;
using Microsoft.Xna.Framework;

namespace Tellera.TelleraCore.TelleraObjects.Items.AbilityComponents
{
    public class AbilityComponent : ItemComponentBase
    {
        /// <summary>
        /// Set while an effect is running. Subclasses use it to tell a first application from a
        /// repeat and to skip turn countdowns when idle.
        /// </summary>
        internal bool ComponentActive;
        internal int StatChangeValue;
        internal float Power;
        /// <summary>
        /// Remaining turns of an active effect, counted down by the CheckIfComponentIsActive
        /// overrides and reset from TurnsSkillLasts on use.
        /// </summary>
        internal int Turns;
        internal int TurnsSkillLasts;
        /// <summary>
        /// Number of applications since the effect last resolved. Stat subclasses multiply each
        /// change by it to reverse the total.
        /// </summary>
        internal int Stacks;

        internal bool SelfTargeting;
        internal bool AllTargeting;
        /// <summary>
        /// Compared against a draw between 0 and 1 by CheckIfComponentHits, so 0.75 hits on draws
        /// up to 0.75.
        /// </summary>
        internal float HitChance = 1f;
        /// <summary>
        /// With the default of 1, a second application while active only refreshes the duration in
        /// the stat subclasses.
        /// </summary>
        internal int StackLimit = 1;
        internal string Stat;
        internal List<string> StatList = new List<string>();

        public Dictionary<string, int> StatDictionary = new Dictionary<string, int>();


        public AbilityComponent()
        {
        }

        public AbilityComponent(int statChangeValue)
        {
            StatChangeValue = statChangeValue;
        }

        public AbilityComponent(int statChangeValue, int turnSkillLasts) : this(statChangeValue)
        {
            TurnsSkillLasts = turnSkillLasts;
        }

        public AbilityComponent(int statChangeValue, int turnSkillLasts, float hitChance) : this(statChangeValue, turnSkillLasts)
        {
            HitChance = hitChance; 
        }

        private static double EnsureMinDamage(double damageValue)
        {
            // Zero or negative damage becomes 1, so a defence above the attack still deals 1.
            return damageValue <= 0 ? 1 : damageValue;
        }

        public bool CheckIfComponentIsActive()
        {
            return ComponentActive;
        }

        public virtual void ResolveComponent(CreatureObject source, CreatureObject target)
        {
        }

        public virtual void CheckIfComponentIsActive(CreatureObject source, CreatureObject target)
        {
        }

        internal static bool CheckIfComponentHits(float percentage)
        {
            var randomValue = RandomNumberCalculator.RandomNext(0f, 1f);
            // A draw at or below the chance counts as a hit.
            return percentage >= randomValue;
        }

        public virtual void ApplyComponent(CreatureObject source, CreatureObject target, float critModifier)
        {
        }

        public virtual string GetDescription()
        {
            return null;
        }

        internal float IntToFloat(int i)
        {
            // Stored values are whole percentages: 25 becomes 0.25.
            return i/100f;
        }

        private static double DefenceCalculator(CreatureObject target, CreatureStat attackStat)
        {
            // Strength attacks are reduced by Def and magic attacks by Res. Any other stat name
            // meets no defence.
            switch (attackStat.Name)
            {
                case "Str":
                    return target.Stats["Def"].GetValue();
                case "Mag":
                    return target.Stats["Res"].GetValue();
                default:
                    return 0;
            }
        }

        internal static int DamageValue(CreatureObject source, CreatureObject target, CreatureStat attackStat, float power, Tuple<float, float> randPower, float critModifier)
        {
            var attackerLevel = source.Level;

            // attack checks
            float attackStatValue = attackStat.GetValue();

            // target checks
            var defenceStatValue = DefenceCalculator(target, attackStat);

            // power check
            var randomPower = RandomNumberCalculator.RandomNext(randPower.Item1, randPower.Item2);

            // Level-scaled random bonus: level 8 gives min 8/4+1 = 3 and max 6*3 = 18 for the
            // roll.
            var min = attackerLevel / 4 + 1;
            var max = 6 * min;
            var rand = RandomNumberCalculator.RandomNext(min, max);

            var attackValue = attackerLevel + attackStatValue + rand;
            var defenceValue = defenceStatValue;

            // Badge multipliers scale the enemy's defence when a user creature attacks, and scale
            // the attack itself when an enemy attacks.
            if (source.IsUserCreature)
            {
                defenceValue *= UserBadgeData.EnemyDefenceAlteration;
            }
            else
            {
                attackValue *= UserBadgeData.EnemyAttackAlteration;
            }

            if (source.IsSick)
            {
                attackValue = attackValue*0.5f;
            }

            // Example with badge multipliers of 1: level 8, attack stat 20 and roll 5 give 33.
            // Against 13 defence, with crit 1, power 1.5 and random power 1, this gives 20 * 1.5 =
            // 30.
            var damage = (attackValue - defenceValue) * critModifier * power * randomPower;

            // Math.Round defaults to banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4.
            return Convert.ToInt32(Math.Round(EnsureMinDamage(damage)));
        }

        internal static void AlterStat(CreatureObject target, string targetStat, int value)
        {
            var targetedStat = StatManager.GetRelevantStat(target, targetStat);

            targetedStat.BonusValue(value);      

            // Positive changes show a buff notice. Zero or negative ones show the signed amount.
            if (value > 0)
            {
                target.Notifications.ShowStatChangeBuff(targetStat);
            }
            else
            {
                target.Notifications.ShowStatChange(targetStat, value, false);
            }
        }

        internal static void ApplyStatChange(CreatureObject target, string targetStat, int value)
        {
            AlterStat(target, targetStat, value);

            // Only drops tint the creature; buffs leave its colour alone.
            if (value < 0)
            {
                target.UpdateCreatureColour(targetStat);
            }
        }

        internal virtual void ApplyDamage(CreatureObject source, CreatureObject target, int attackValue, float critModifier)
        {
            target.Hp.DecreaseStat(attackValue);
            // A modifier above 1 marks the hit as critical for both the hit animation and the
            // damage number.
            target.ShowCreatureHit(critModifier > 1f);
            target.Notifications.ShowStatChange(target.Hp.Name, Color.White, attackValue, critModifier > 1f);
        }
    }
}

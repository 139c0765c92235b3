/*
 * Deals damage once for each listed attack stat, optionally healing the attacker by a share of
 * each hit. For every stat name it looks up the source's stat and computes damage through the base
 * DamageValue. It applies that damage through the overridden ApplyDamage, which adds the
 * life-steal heal before the base Hp reduction. Critical hits get an extra multiplier. For user
 * creatures, the magical and physical attack counters each rise at most once per use.
 */
using System;
using System.Collections.Generic;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.User;
using Microsoft.Xna.Framework;

namespace Tellera.TelleraCore.TelleraObjects.Items.AbilityComponents
{
    public class DamageAbilityComponent : AbilityComponent
    {
        /// <summary>
        /// Fraction of each hit's damage returned to the attacker; 0 disables the heal.
        /// </summary>
        private readonly float _vampHealPercentage;

        /// <summary>
        /// Extra multiplier applied only when the incoming modifier already marks a critical hit.
        /// </summary>
        private readonly float _critModifier;

        private readonly Tuple<float, float> _randPower;

        private readonly List<string> _attackStats;

        /// <summary>
        /// Passes a StatChangeValue of 1 and a TurnsSkillLasts of 0 to the base constructor, along
        /// with hitChance.
        /// </summary>
        public DamageAbilityComponent(List<string> attackStats, float hitChance, float power, Tuple<float, float> randPower, bool allTargeting, float vampHealPercentage, float critModifier)
            : base(1, 0, hitChance)
        {
            Power = power;
            _randPower = randPower;
            AllTargeting = allTargeting;
            _attackStats = attackStats;
            _vampHealPercentage = vampHealPercentage;
            _critModifier = critModifier;
        }

        public override void ApplyComponent(CreatureObject source, CreatureObject target, float critModifier)
        {
            var usedMagicalAttack = false;
            var usedPhysicalAttack = false;

            if (critModifier > 1f)
            {
                // Example: an incoming crit of 1.5 with _critModifier 2 becomes 3. Values of 1 or
                // below pass unchanged.
                critModifier *= _critModifier;
            }

            // Each stat is a separate hit with its own rolls, so two stats produce two damage
            // numbers.
            foreach (var attackStat in _attackStats)
            {
                var relevantAttackStat = StatManager.GetRelevantStat(source, attackStat);
                var attackValue = DamageValue(source, target, relevantAttackStat, Power, _randPower, critModifier);

                ApplyDamage(source, target, attackValue, critModifier);

                if (AllTargeting)
                {
                    // All-targeting also deals the same amount to the source, which goes through
                    // the vamp heal again.
                    ApplyDamage(source, source, attackValue, critModifier);
                }

                switch (relevantAttackStat.StatType)
                {
                    case CreatureStat.StatTypes.Str:
                        usedPhysicalAttack = true;
                        break;
                    case CreatureStat.StatTypes.Mag:
                        usedMagicalAttack = true;
                        break;
                }
            }

            if (source.IsUserCreature)
            {
                if (usedMagicalAttack)
                {
                    UserStats.MagicalAttacksUsed++;
                }

                if (usedPhysicalAttack)
                {
                    UserStats.PhysicalAttacksUsed++;
                }
            }

            base.ApplyComponent(source, target, critModifier);
        }

        internal override void ApplyDamage(CreatureObject source, CreatureObject target, int attackValue, float critModifier)
        {
            if (_vampHealPercentage > 0f)
            {
                // The cast truncates toward zero: 30 damage at 0.25 heals 7.
                var vampHealHp = (int)(attackValue * _vampHealPercentage);

                source.Hp.IncreaseStat(vampHealHp);
            }

            base.ApplyDamage(source, target, attackValue, critModifier);
        }
    }
}

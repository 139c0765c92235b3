/*
 * Two cooperating components: a stacking self-buff that charges up, and a magic attack that spends
 * the charge. Each SizzleStackAbilityComponent use applies its stat changes to the user and adds a
 * stack, up to StackLimit. SizzleAttackAbilityComponent scans every equipped ability for stack
 * components and raises its power by 0.15 per stack. It then deals the damage and resolves each
 * stack component, which reverses the accumulated stat changes and sets Stacks back to 0.
 */
using System;
using System.Collections.Generic;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.User;
using Microsoft.Xna.Framework;

namespace Tellera.TelleraCore.TelleraObjects.Items.AbilityComponents
{
    internal class SizzleAttackAbilityComponent : AbilityComponent
    {
        public SizzleAttackAbilityComponent(float power)
        {
            Power = power;
        }

        public override void ApplyComponent(CreatureObject source, CreatureObject target, float critModifier)
        {
            var sizzleStackTotal = 0;
            var sizzleCountAbilities = new List<AbilityComponent>();

            var attackStat = source.Stats["Mag"];

            foreach (var equippedAbility in source.EquippedAbilities)
            {
                foreach (var abilityComponent in equippedAbility.Value.GetAbilityComponents())
                {
                    // Exact type match, so subclasses of SizzleStackAbilityComponent are not
                    // counted.
                    if (abilityComponent.GetType() != typeof(SizzleStackAbilityComponent)) continue;

                    sizzleStackTotal += abilityComponent.Stacks;
                    sizzleCountAbilities.Add(abilityComponent);
                }
            }

            // Example: 3 stacks add 0.45, so Power 1.2 attacks at 1.65. The random power range is
            // fixed at 1 to 1.
            var additionalPower = sizzleStackTotal*0.15f;
            var attackValue = DamageValue(source, target, attackStat, Power + additionalPower, new Tuple<float, float>(1f, 1f), critModifier);

            ApplyDamage(source, target, attackValue, critModifier);

            if (source.IsUserCreature)
            {
                UserStats.MagicalAttacksUsed++;
            }

            // Stacks are spent only after DamageValue has read the attack stat, so any stat
            // bonuses they granted still count in this hit.
            foreach (var sizzleAbility in sizzleCountAbilities)
            {
                sizzleAbility.ResolveComponent(source, target);
            }
        }
    }

    internal class SizzleStackAbilityComponent : AbilityComponent
    {
        /// <summary>
        /// Stat name mapped to the change applied per stack. Reversal multiplies each entry by
        /// Stacks.
        /// </summary>
        private readonly Dictionary<string, int> _targetStats;

        public SizzleStackAbilityComponent(int stackLimit, Dictionary<string, int> targetStats)
        {
            SelfTargeting = true;
            StackLimit = stackLimit;
            Stacks = 0;
            _targetStats = targetStats;
        }

        public override void ResolveComponent(CreatureObject source, CreatureObject target)
        {
            if (SelfTargeting)
            {
                target = source;
            }

            // Reverses the total change from all stacks on the source: a +2 entry with 3 stacks
            // subtracts 6.
            if (Stacks > 0)
            {
                foreach (var statChange in _targetStats)
                {
                    var statChangeValue = statChange.Value*Stacks;
                    AlterStat(source, statChange.Key, statChangeValue*-1);

                    // For zero or negative entries, a tint matching that stat's colour is cleared
                    // back to white.
                    if (statChange.Value <= 0)
                    {
                        if (target.SpriteColour == StatManager.GetStatAssociatedColour(statChange.Key))
                        {
                            target.SetColour(Color.White);
                        }
                    }
                }
            }

            // Reset even when there were no stacks, so the next attack counts from 0.
            Stacks = 0;
            ComponentActive = false;

            base.ResolveComponent(source, target);
        }

        public override void ApplyComponent(CreatureObject source, CreatureObject target, float critModifier)
        {
            if (SelfTargeting)
            {
                target = source;
            }

            // At StackLimit stacks no more are added, and "Max!" shows.
            if (Stacks >= StackLimit)
            {
                target.Notifications.ShowStatChangeFloat("Max!");
            }
            else
            {
                foreach (var statChange in _targetStats)
                {
                    ApplyStatChange(target, statChange.Key, statChange.Value);
                }

                Stacks++;

                if (source.IsUserCreature)
                {
                    UserStats.BuffsUsed++;
                }
 
            }

            // Set in both branches, including when already capped.
            ComponentActive = true;

            base.ApplyComponent(source, target, critModifier);
        }
    }
}

/*
 * A timed, reversible set of stat changes on a target or on the user. The first use rolls
 * HitChance and applies every entry. Later uses add stacks up to StackLimit, which is 1 here, or
 * once capped only show a refresh notice. Every use sets Turns to TurnsSkillLasts + 1.
 * CheckIfComponentIsActive counts Turns down and re-tints drops each turn. ResolveComponent undoes
 * value times Stacks for every entry and clears the state.
 */
using System.Collections.Generic;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.User;

namespace Tellera.TelleraCore.TelleraObjects.Items.AbilityComponents
{
    public class StatAlterationAbilityComponent : AbilityComponent
    {
        /// <summary>
        /// StatChangeValue is 0 here; the actual changes come from statDictionary.
        /// </summary>
        public StatAlterationAbilityComponent(bool self, Dictionary<string, int> statDictionary, int turnsSkillLasts, float hitChance) : base(0, turnsSkillLasts, hitChance)
        {
            SelfTargeting = self;
            StatDictionary = statDictionary;
            StackLimit = 1;
        }

        public override void ResolveComponent(CreatureObject source, CreatureObject target)
        {
            if (SelfTargeting)
            {
                target = source;
            }

            foreach (var keyValuePair in StatDictionary)
            {
                // Example: a Def entry of -3 with 1 stack restores 3.
                var statChangeValue = keyValuePair.Value*Stacks;
                AlterStat(target, keyValuePair.Key, statChangeValue*-1);
 
                if (keyValuePair.Value <= 0)
                {
                    if (target.SpriteColour == StatManager.GetStatAssociatedColour(keyValuePair.Key))
                    {
                        target.ResetCreatureColour();
                    }
                }
            }

            Stacks = 0;
            ComponentActive = false;
        }

        public override void CheckIfComponentIsActive(CreatureObject source, CreatureObject target)
        {
            if (!ComponentActive) return;

            Turns--;
            foreach (var keyValuePair in StatDictionary)
            {
                // Reapplies the tint for negative entries each turn, since other effects may have
                // reset the colour; a self-targeted change tints the source, as ResolveComponent
                // resets it.
                if (keyValuePair.Value <= 0)
                {
                    (SelfTargeting ? source : target).UpdateCreatureColour(keyValuePair.Key);
                }
            }

            if (Turns > 0) return;

            ResolveComponent(source, target);
        }

        public override void ApplyComponent(CreatureObject source, CreatureObject target, float critModifier)
        {
            var buffedTarget = false;

            if (SelfTargeting)
            {
                target = source;
            }

            // Only the first use rolls HitChance; repeats while active always land.
            if (!ComponentActive)
            {
                if (!CheckIfComponentHits(HitChance))
                {
                    return;
                }

                foreach (var keyValuePair in StatDictionary)
                {
                    ApplyStatChange(target, keyValuePair.Key, keyValuePair.Value);

                    // Counts as a buff only for a positive entry applied to the user itself.
                    if (keyValuePair.Value > 0 && SelfTargeting)
                    {
                        buffedTarget = true;
                    }
                }

                if (source.IsUserCreature && buffedTarget)
                {
                    UserStats.BuffsUsed++;
                }
                Stacks++;
                ComponentActive = true;
            }
            else if (Stacks < StackLimit)
            {
                foreach (var keyValuePair in StatDictionary)
                {
                    ApplyStatChange(target, keyValuePair.Key, keyValuePair.Value);
                }

                Stacks++;
            }
            else
            {
                // At the cap, every entry shows the refresh notice, buffs and drops alike.
                foreach (var keyValuePair in StatDictionary)
                {
                    var targetedStatColour = StatManager.GetStatAssociatedColour(keyValuePair.Key);
                    target.Notifications.ShowStatChangeFloat("+Turns", targetedStatColour);
                }
            }

            // Because the decrement comes before the check, TurnsSkillLasts 2 gives Turns 3, and
            // ticks leave 2, 1, then 0, so the effect resolves on the third tick.
            Turns = TurnsSkillLasts + 1;

            base.ApplyComponent(source, target, critModifier);
        }
    }
}

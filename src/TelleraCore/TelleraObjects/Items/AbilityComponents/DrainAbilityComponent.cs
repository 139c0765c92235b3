/*
 * A timed effect that changes stats by fixed amounts when used and again on every turn while it
 * lasts. ApplyComponent rolls the hit, applies one drain and counts stacks up to StackLimit. Once
 * capped, further uses only show a refresh notice, and every landed use restarts Turns at
 * TurnsSkillLasts. Each CheckIfComponentIsActive call decrements Turns, applies the drain again,
 * and calls ResolveComponent once Turns reaches 0 or less. Resolving clears the matching tint and
 * the stack state but leaves the accumulated stat changes in place.
 */
using System.Collections.Generic;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.User;

namespace Tellera.TelleraCore.TelleraObjects.Items.AbilityComponents
{
    public class DrainAbilityComponent : AbilityComponent
    {
        public DrainAbilityComponent(bool selfTarget, Dictionary<string, int> statDictionary, int turnsSkillLasts, float hitChance)
        {
            TurnsSkillLasts = turnsSkillLasts;
            HitChance = hitChance;
            SelfTargeting = selfTarget;
            StatDictionary = statDictionary;
        }

        public override void CheckIfComponentIsActive(CreatureObject source, CreatureObject target)
        {
            if (!ComponentActive) return;

            Turns--;

            if (SelfTargeting)
            {
                target = source;
            }

            // The drain also repeats on the resolving tick: with TurnsSkillLasts 3 it applies once
            // on use and on each of the next three ticks.
            ApplyDrain(target, StatDictionary);

            if (Turns > 0) return;

            ResolveComponent(source, target);
        }

        public override void ResolveComponent(CreatureObject source, CreatureObject target)
        {
            if (SelfTargeting)
            {
                target = source;
            }

            foreach (var keyValuePair in StatDictionary)
            {
                var statColour = StatManager.GetStatAssociatedColour(keyValuePair.Key);

                // Only a tint matching one of this effect's stats is reset, leaving tints from
                // other effects.
                if (target.SpriteColour == statColour)
                {
                    target.ResetCreatureColour();
                }
            }

            Stacks = 0;
            ComponentActive = false;

            base.ResolveComponent(source, target);
        }

        private void ApplyDrain(CreatureObject target, Dictionary<string, int> statDictionary)
        {
            foreach (var keyValuePair in statDictionary)
            {
                var targetStat = StatManager.GetRelevantStat(target, keyValuePair.Key);
                var newStatValue = keyValuePair.Value;


                if (target.IsUserCreature)
                {
                    // Changes to user creatures, positive or negative, are scaled by the badge
                    // multiplier and rounded to even: -4 at 1.5 becomes -6.
                    newStatValue = (int)System.Math.Round(newStatValue * UserBadgeData.EnemyAttackAlteration);
                }

                targetStat.AlterStat(newStatValue);
                target.Notifications.ShowStatChange(targetStat, newStatValue, false);

                // The tint decision uses the unscaled entry.
                if (keyValuePair.Value < 0)
                {
                    target.UpdateCreatureColour(targetStat.Name);
                }
            }
        }

        public override void ApplyComponent(CreatureObject source, CreatureObject target, float critModifier)
        {
            if (SelfTargeting)
            {
                target = source;
            }

            // Rolled before the active check, so a miss neither stacks nor refreshes Turns.
            if (!CheckIfComponentHits(HitChance))
            {
                return;
            }

            if (!ComponentActive)
            {
                ApplyDrain(target, StatDictionary);

                Stacks++;
                ComponentActive = true;
            }
            else if (Stacks < StackLimit)
            {
                ApplyDrain(target, StatDictionary);
                Stacks++;
            }
            else
            {
                foreach (var keyValuePair in StatDictionary)
                {
                    // Only show changes for buffs (stats going up)
                    if (keyValuePair.Value > 0)
                    {
                        target.Notifications.ShowStatChangeFloat("+Turns", StatManager.GetStatAssociatedColour(keyValuePair.Key));
                    }
                }
            }

            var totalDrainValue = 0;
            foreach (var keyValuePair in StatDictionary)
            {
                if (keyValuePair.Value < 0)
                {
                    totalDrainValue += keyValuePair.Value;
                }
            }

            // The hit animation plays whenever the effect has a negative entry, even if this use
            // only refreshed Turns.
            if (totalDrainValue < 0)
            {
                target.ShowCreatureHit(false);
            }

            // Refreshes the duration on every landed use, including at the stack cap.
            Turns = TurnsSkillLasts;
        }
    }
}

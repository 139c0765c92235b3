/*
 * Temporarily raises a creature's critical chance or critical damage by a whole-percent value for
 * a number of turns. ApplyComponent adds the bonus once and starts the countdown; using it again
 * while active only adds one more turn. The per-turn CheckIfComponentIsActive counts Turns down.
 * At zero, ResolveComponent subtracts the same bonus and clears the state.
 */
using Tellera.GameFramework.FrameworkContent;
using Tellera.TelleraCore.TelleraObjects.Creature;

namespace Tellera.TelleraCore.TelleraObjects.Items.AbilityComponents
{
    public class CritModifierComponent : AbilityComponent
    {
        /// <summary>
        /// Stays at its default, Chance, when the two-argument constructor is used.
        /// </summary>
        private readonly ModificationType _modificationType;

        public CritModifierComponent(int critAlterationValue, int turnsAbilityLasts)
            : base(critAlterationValue, turnsAbilityLasts)
        {
        }

        public CritModifierComponent(int value, int turnsAbilityLasts, ModificationType modificationType)
            : this(value, turnsAbilityLasts)
        {
            _modificationType = modificationType;
        }

        public override void CheckIfComponentIsActive(CreatureObject source, CreatureObject target)
        {
            if (!ComponentActive) return;

            Turns--;

            // Resolves at 0 or below, so an effect started with TurnsSkillLasts 0 ends on its
            // first tick at -1.
            if (Turns <= 0)
            {
                ResolveComponent(source, target);
            }
        }

        public override void ResolveComponent(CreatureObject source, CreatureObject target)
        {
            // Subtracts exactly what ApplyComponent added: a value of 20 removes 0.2.
            var statChangeValue = IntToFloat(StatChangeValue);
            switch (_modificationType)
            {
                case ModificationType.Chance:
                    source.CritChanceAlterationValue -= statChangeValue;
                    break;
                case ModificationType.Damage:
                    source.CritDamageAlterationValue -= statChangeValue;
                    break;
            }

            Turns = 0;
            Stacks = 0;
            ComponentActive = false;
        }

        public override void ApplyComponent(CreatureObject source, CreatureObject target, float critModifier)
        {
            if (!ComponentActive)
            {
                var statChangeValue = IntToFloat(StatChangeValue);
                switch (_modificationType)
                {
                    case ModificationType.Chance:
                        source.CritChanceAlterationValue += statChangeValue;
                        break;
                    case ModificationType.Damage:
                        source.CritDamageAlterationValue += statChangeValue;
                        break;
                }
                Turns = TurnsSkillLasts;

                source.Notifications.ShowStatChangeFloat("Crit+", GameColours.Red);

                ComponentActive = true;
            }
            else
            {
                // A repeat while active extends by one turn without adding the bonus again, so the
                // single subtraction in ResolveComponent balances it.
                Turns++;
            }

            base.ApplyComponent(source, target, critModifier);
        }

        public enum ModificationType
        {
            Chance,
            Damage
        }
    }
}

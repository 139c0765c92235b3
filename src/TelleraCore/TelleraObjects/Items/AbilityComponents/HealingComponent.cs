/*
 * Heals the user by the current value of a chosen stat plus a flat amount, then floats the Hp
 * actually gained in green. The gain is measured as the Hp difference before and after the change,
 * so it shows what AlterStat really applied rather than the requested amount.
 */
using Tellera.GameFramework.FrameworkContent;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;

namespace Tellera.TelleraCore.TelleraObjects.Items.AbilityComponents
{
    internal class HealingComponent : AbilityComponent
    {
        public HealingComponent(int value, string stat) : base(value)
        {
            SelfTargeting = true;
            Stat = stat;
        }

        public override void ApplyComponent(CreatureObject source, CreatureObject target, float critModifier)
        {
            if (SelfTargeting)
            {
                target = source;
            }

            var currentHp = target.Hp.GetValue();

            // Example: a stat at 12 plus a StatChangeValue of 5 requests 17 Hp.
            var healAmount = StatManager.GetRelevantStat(source, Stat).GetValue();
            healAmount += StatChangeValue;
            target.Hp.AlterStat(healAmount);

            var newHp = target.Hp.GetValue();
            var hpGain = newHp - currentHp;
            var healedText = string.Format("+{0}", hpGain);
            target.Notifications.ShowStatChangeFloat(healedText, GameColours.Green);

            base.ApplyComponent(source, target, critModifier);
        }
    }
}

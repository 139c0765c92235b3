/*
 * Fed (hunger) stat ranging 1 to 10. It grants one XpGenerator.GenerateXpFed award per point
 * actually gained, with the increase trimmed to the room below the maximum. When the stat is low,
 * it also records the time in UserStats.TimeFedBelowMin.
 */
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.User;

namespace Tellera.TelleraCore.TelleraObjects.Creature
{
    public class FedStat : SetValueStat
    {
        public FedStat(CreatureObject creature) : base(StatTypes.Fed, creature, 1,10)
        {
        }

        public override void AlterStat(int i)
        {
            var increase = i;
            if (CurrentStatValue + increase > MaxStatValue)
            {
                var diff = CurrentStatValue + increase - MaxStatValue;
                increase -= diff;
            }
            if (increase > 0)
            {
                for (var c = 0; c < increase; c++)
                {
                    var xpValue = XpGenerator.GenerateXpFed(Creature);
                    Creature.AddXp(xpValue);
                }
            }
            // The check uses the value before this change is applied, so a feed that lifts the
            // stat still stamps the time if it started below BadgeManager.FedMinValue.
            if (CurrentStatValue < BadgeManager.FedMinValue)
                UserStats.TimeFedBelowMin = TimeCalculator.GetTimeNow();
            base.AlterStat(i);
        }
    }
}

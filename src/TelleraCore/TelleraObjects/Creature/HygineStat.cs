/*
 * Hygiene is derived from PoopManager.PoopList and written into CurrentStatValue on each GetValue
 * call. Low results also stamp UserStats.TimeHygineBelowMin.
 */
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.User;

namespace Tellera.TelleraCore.TelleraObjects.Creature
{
    public class HygineStat : SetValueStat
    {
        public HygineStat(CreatureObject creature) : base(StatTypes.Hygine, creature, 1,10)
        {
        }

        public override int GetValue()
        {
            int final = MaxStatValue;
            // Each list entry costs 2 points: max 10 with three entries gives 4, and six or more
            // entries give 0.
            final -= (PoopManager.PoopList.Count * 2);
            if (final < 0) final = 0;
            if (final < BadgeManager.HygineMinValue)
                UserStats.TimeHygineBelowMin = TimeCalculator.GetTimeNow();
            CurrentStatValue = final;
            return CurrentStatValue;
        }
    }
}

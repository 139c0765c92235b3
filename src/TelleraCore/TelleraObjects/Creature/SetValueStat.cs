/*
 * Stat with a fixed range given at construction that starts full. AlterStat clamps at both ends.
 * SetStat sets the maximum and current value with no minimum check, and AlterStatMax moves the
 * maximum without refilling the current value.
 */
namespace Tellera.TelleraCore.TelleraObjects.Creature
{
    public class SetValueStat : CreatureStat
    {
        public SetValueStat(StatTypes statType, CreatureObject creature, int statMin, int statMax) : base(statType, creature)
        {
            MinStatValue = statMin;
            MaxStatValue = CurrentStatValue = statMax;
        }

        public override void AlterStat(int i)
        {
            var oldValue = CurrentStatValue;
            CurrentStatValue += i;
            if (CurrentStatValue < MinStatValue) { CurrentStatValue = MinStatValue; }
            if (CurrentStatValue > MaxStatValue) { CurrentStatValue = MaxStatValue; }
            if (CurrentStatValue > oldValue)
                StatIncreased = true;
        }

        public void SetMax(int i)
        {
            MaxStatValue = i;
        }

        public override void SetStat(int i)
        {
            MaxStatValue = CurrentStatValue = i;
        }

        public override void AlterStatMax(int i)
        {
            // Lowering the maximum can leave the current value above it until the next AlterStat
            // or UpdateStat clamps it.
            MaxStatValue += i;
        }
    }
}

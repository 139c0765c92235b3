/*
 * Happiness is derived, not stored. GetValue recomputes it from the creature's fed, attention and
 * hygiene stats and its injury state. It writes the result into CurrentStatValue and sets
 * StatIncreased when the value rises.
 */
namespace Tellera.TelleraCore.TelleraObjects.Creature
{
    public class HappinessStat : SetValueStat
    {
        public HappinessStat(CreatureObject creature) : base(StatTypes.Happiness, creature, 1, 10) {}

        public override int GetValue()
        {
            StatIncreased = false;
            var oldValue = CurrentStatValue;
            int final = MaxStatValue;
            // Each deficit is halved with integer division. Example: max 10, fed 6/10, attention
            // 10/10 and hygiene 7/10 give 10 - 2 - 0 - 1 = 7. The floor below is 0, not the
            // minimum of 1.
            final -= (Creature.Fed.MaxStatValue - Creature.Fed.GetValue()) / 2;
            final -= (Creature.Attention.MaxStatValue - Creature.Attention.GetValue()) / 2;
            final -= (Creature.Hygine.MaxStatValue - Creature.Hygine.GetValue()) / 2;
            if (Creature.IsInjured)
                final -= 5;
            if (final < 0)
                final = 0;
            CurrentStatValue = final;
            if (CurrentStatValue > oldValue)
                StatIncreased = true;
            return CurrentStatValue;
        }
    }
}

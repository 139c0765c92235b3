/*
 * Sickness stat ranging 0 to 100 that starts at 0 and maps its level to a severity band. AlterStat
 * sets SeverityChanged and refreshes the creature's visuals only when the band changes. UpdateStat
 * refreshes the visuals every time.
 */
namespace Tellera.TelleraCore.TelleraObjects.Creature
{
    public class SicknessStat : SetValueStat
    {
        public SicknessStat(CreatureObject creature) : base(StatTypes.Sickness, creature, 0, 100)
        {
            CurrentStatValue = MinStatValue;
        }

        public override void AlterStat(int i)
        {
            var currentSeverity = GetSeverity();
            base.AlterStat(i);
            var severity = GetSeverity();
            if (currentSeverity == severity) return;
            SeverityChanged = true;
            Creature.UpdateVisualsForSickness();
        }

        public override void UpdateStat(int i)
        {
            base.UpdateStat(i);
            Creature.UpdateVisualsForSickness();
        }

        public override SicknessSeverity GetSeverity()
        {
            // Example with max 100: 45 gives 0.45, which is Medium; 60 and above is Severe; 1 to
            // 29 is Mild.
            if (CurrentStatValue <= 0) return SicknessSeverity.None;
            var percentage = GetPercentage();
            if (percentage >= 0.6f) return SicknessSeverity.Severe;
            if (percentage >= 0.3f) return SicknessSeverity.Medium;
            return SicknessSeverity.Mild;
        }

        /// <summary>
        /// Severe is the first member, so a lower underlying enum value means a worse severity.
        /// </summary>
        public enum SicknessSeverity   { Severe, Medium, Mild,  None }
    }
}

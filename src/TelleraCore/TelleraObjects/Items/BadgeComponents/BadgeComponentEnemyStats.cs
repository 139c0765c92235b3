/*
 * Badge effect holding enemy stat names mapped to amounts; activation asks BadgeManager to
 * increase each named stat by its amount, and deactivation asks it to decrease each by the same
 * amount.
 */
using System.Collections.Generic;
using Tellera.TelleraCore.TelleraManagers;

namespace Tellera.TelleraCore.TelleraObjects.Items.BadgeComponents
{
    public class BadgeComponentEnemyStats : BadgeComponent
    {
        private readonly Dictionary<string, float> _stats;

        /// <summary>
        /// Calls the parameterless base constructor, so Percentage stays 0; the dictionary is kept
        /// by reference, not copied.
        /// </summary>
        public BadgeComponentEnemyStats(Dictionary<string, float> stats) : base()
        {
            _stats = stats;
        }

        public override void ActivateBadgeComponent()
        {
            foreach (var stat in _stats)
            {
                BadgeManager.IncreaseEnemyStat(stat.Key, stat.Value);
            }
            base.ActivateBadgeComponent();
        }

        public override void DeactivateBadgeComponent()
        {
            foreach (var stat in _stats)
            {
                BadgeManager.DecreaseEnemyStat(stat.Key, stat.Value);
            }
            base.DeactivateBadgeComponent();
        }
    }
}

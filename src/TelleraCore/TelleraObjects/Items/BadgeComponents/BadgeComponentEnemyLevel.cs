/*
 * Badge effect that passes its percentage unchanged to BadgeManager.AlterEnemyLevel when activated
 * and its negation when deactivated, so a value of 2 sends 2 and later -2.
 */
using Tellera.TelleraCore.TelleraManagers;

namespace Tellera.TelleraCore.TelleraObjects.Items.BadgeComponents
{
    public class BadgeComponentEnemyLevel : BadgeComponent
    {
        public BadgeComponentEnemyLevel(float percentage) : base(percentage)
        {
        }

        public override void ActivateBadgeComponent()
        {
            BadgeManager.AlterEnemyLevel(Percentage);
            base.ActivateBadgeComponent();
        }

        public override void DeactivateBadgeComponent()
        {
            BadgeManager.AlterEnemyLevel(-Percentage);
            base.DeactivateBadgeComponent();
        }

    }
}

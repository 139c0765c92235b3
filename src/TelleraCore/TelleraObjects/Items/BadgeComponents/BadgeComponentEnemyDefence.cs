/*
 * Badge effect that passes its percentage to BadgeManager.AlterEnemyDefenceValue when activated
 * and the negated percentage when deactivated, so a badge of 0.2 sends 0.2 and later -0.2.
 */
using Tellera.TelleraCore.TelleraManagers;

namespace Tellera.TelleraCore.TelleraObjects.Items.BadgeComponents
{
    public class BadgeComponentEnemyDefence : BadgeComponent
    {
        public BadgeComponentEnemyDefence(float percentage) : base(percentage)
        {
        }

        public override void ActivateBadgeComponent()
        {
            BadgeManager.AlterEnemyDefenceValue(Percentage);
            base.ActivateBadgeComponent();
        }

        public override void DeactivateBadgeComponent()
        {
            BadgeManager.AlterEnemyDefenceValue(-Percentage);
            base.DeactivateBadgeComponent();
        }

    }
}

/*
 * Badge effect that passes its percentage to BadgeManager.AlterEnemyAttackValue when activated and
 * the negated percentage when deactivated, so a badge of 0.1 sends 0.1 and later -0.1.
 */
using Tellera.TelleraCore.TelleraManagers;

namespace Tellera.TelleraCore.TelleraObjects.Items.BadgeComponents
{
    public class BadgeComponentEnemyAttack : BadgeComponent
    {
        public BadgeComponentEnemyAttack(float percentage) : base(percentage)
        {
        }

        public override void ActivateBadgeComponent()
        {
            BadgeManager.AlterEnemyAttackValue(Percentage);
            base.ActivateBadgeComponent();
        }

        public override void DeactivateBadgeComponent()
        {
            BadgeManager.AlterEnemyAttackValue(-Percentage);
            base.DeactivateBadgeComponent();
        }

    }
}

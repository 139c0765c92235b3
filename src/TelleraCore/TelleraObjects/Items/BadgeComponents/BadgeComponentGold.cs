/*
 * Badge effect that passes its percentage to BadgeManager.AlterGoldGain on activation and the
 * negated percentage on deactivation; the constructor assigns Percentage itself after the empty
 * base constructor runs.
 */
using Tellera.TelleraCore.TelleraManagers;

namespace Tellera.TelleraCore.TelleraObjects.Items.BadgeComponents
{
    internal class BadgeComponentGold : BadgeComponent
    {
        public BadgeComponentGold(float percentage)
        {
            Percentage = percentage;
        }

        public override void ActivateBadgeComponent()
        {
            BadgeManager.AlterGoldGain(Percentage);
            base.ActivateBadgeComponent();
        }

        public override void DeactivateBadgeComponent()
        {
            BadgeManager.AlterGoldGain(-Percentage);
            base.DeactivateBadgeComponent();
        }

    }
}

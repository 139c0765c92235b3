/*
 * Badge effect that alters one BadgeManager loot rate, fixed at construction: the battle rate when
 * the flag is true, the adventure rate otherwise.
 */
using Tellera.TelleraCore.TelleraManagers;

namespace Tellera.TelleraCore.TelleraObjects.Items.BadgeComponents
{
    public class BadgeComponentLootGain : BadgeComponent
    {
        private readonly bool _battle;

        public BadgeComponentLootGain(float percentage, bool battle) : base(percentage)
        {
            _battle = battle;
        }

        /// <summary>
        /// Shared by activation and deactivation, which differ only in the sign of the value they
        /// pass.
        /// </summary>
        private static void SetValue(bool battle, float percentage)
        {
            if (battle)
            {
                BadgeManager.AlterLootPercentageBattle(percentage);
            }
            else
            {
                BadgeManager.AlterLootPercentageAdventure(percentage);
            }
        }

        public override void ActivateBadgeComponent()
        {
            SetValue(_battle, Percentage);
            base.ActivateBadgeComponent();
        }

        public override void DeactivateBadgeComponent()
        {
            // Passes the negated percentage, so 0.05 becomes -0.05 for the same rate that
            // activation changed.
            SetValue(_battle, -Percentage);
            base.ActivateBadgeComponent();
        }
    }
}

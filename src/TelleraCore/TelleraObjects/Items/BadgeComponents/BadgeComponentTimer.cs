/*
 * Badge effect that alters one BadgeManager timer chosen by a type string, passing its percentage
 * on activation and the negated percentage on deactivation.
 */
using Tellera.TelleraCore.TelleraManagers;

namespace Tellera.TelleraCore.TelleraObjects.Items.BadgeComponents
{
    internal class BadgeComponentTimer : BadgeComponent
    {
        private readonly string _type;

        public BadgeComponentTimer(float percentage, string type)
            : base(percentage)
        {
            _type = type;
        }

        /// <summary>
        /// Matches the type exactly and case-sensitively: "Fed" and "Hygine" each pick a timer, and
        /// any other string, null included, makes the call do nothing.
        /// </summary>
        private static void SetValue(string type, float percentage)
        {
            switch (type)
            {
                case "Fed":
                    BadgeManager.AlterTimerFed(percentage);
                    break;
                case "Hygine":
                    BadgeManager.AlterTimerHygine(percentage);
                    break;
            }
        }

        public override void ActivateBadgeComponent()
        {
            SetValue(_type, Percentage);
            base.ActivateBadgeComponent();
        }

        public override void DeactivateBadgeComponent()
        {
            SetValue(_type, -Percentage);
            base.DeactivateBadgeComponent();
        }
    }
}

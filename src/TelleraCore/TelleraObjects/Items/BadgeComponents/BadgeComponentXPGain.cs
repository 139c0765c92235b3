/*
 * Badge effect that alters one BadgeManager XP gain rate chosen by a type string, passing its
 * percentage when activated and its negation when deactivated.
 */
using Tellera.TelleraCore.TelleraManagers;

namespace Tellera.TelleraCore.TelleraObjects.Items.BadgeComponents
{
    public class BadgeComponentXpGain : BadgeComponent
    {
        private readonly string _xpType;

        public BadgeComponentXpGain(float percentage, string xpType)
            : base(percentage)
        {
            _xpType = xpType;
        }

        /// <summary>
        /// Exact, case-sensitive match: "Fed" and "Hygine" pick their own rates, and every other
        /// value, null or a misspelling included, falls through to the battle XP rate instead of
        /// being ignored.
        /// </summary>
        private static void SetValue(string type, float percentage)
        {
            switch (type)
            {
                case "Fed":
                    BadgeManager.AlterXpGainFed(percentage);
                    break;
                case "Hygine":
                    BadgeManager.AlterXpGainHygine(percentage);
                    break;
                default:
                    BadgeManager.AlterXpGainBattle(percentage);
                    break;
            }
        }

        public override void ActivateBadgeComponent()
        {
            SetValue(_xpType, Percentage);
            base.ActivateBadgeComponent();
        }

        public override void DeactivateBadgeComponent()
        {
            SetValue(_xpType, -Percentage);
            base.ActivateBadgeComponent();
        }

    }
}

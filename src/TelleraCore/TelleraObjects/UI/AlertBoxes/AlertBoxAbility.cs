/*
 * Shows an ability alert. While the current creature in DataManager is not dead, it turns the
 * lower right button into a "Change" button. Pressing that button sets ChangeItem and dismisses
 * the box. When the box collapses, AlertBoxCollapsedAction sees the flag and navigates to the
 * creature abilities mode before running the base collapse logic.
 */
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Items;

namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes
{
    /// <summary>
    /// Representation of an alert box to display item information
    /// </summary>
    internal class AlertBoxAbility : AlertBox
    {
        private const string ChangeText = "Change";

        /// <summary>
        /// Set only by the Change button and read in the collapse action, so navigation waits until
        /// the box has been dismissed.
        /// </summary>
        public bool ChangeItem;

        #region Constructors

        /// <summary>
        /// Used when no ability is given: the box shows a prompt to pick a skill under an "Empty!"
        /// title.
        /// </summary>
        public AlertBoxAbility(TelleraMainGame game)
            : base(game, "Select a new skill?", "Empty!")
        {
            if (!DataManager.Creature.IsDead)
            {
                LowerButtonRight.Text = ChangeText;
                ShowLowerButtonRight();
            }
        }

        public AlertBoxAbility(TelleraMainGame game, ItemAbility ability) : base(game, ability) {

            if (!DataManager.Creature.IsDead)
            {
                LowerButtonRight.Text = ChangeText;
                ShowLowerButtonRight();
            }
        }

        #endregion

        public override void AlertBoxCollapsedAction()
        {
            if (ChangeItem)
            {
                NavigationManager.Navigate(NavigationManager.NavigationLocations.ModeCreatureAbilities);
            }
            base.AlertBoxCollapsedAction();
        }

        protected override void LowerButtonRightAction()
        {
            // The flag must be set before DismissAlertBox so the later collapse action finds it
            // true.
            ChangeItem = true;
            DismissAlertBox();
            base.LowerButtonRightAction();
        }
    }
}

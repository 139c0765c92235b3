/*
 * "Crafting" alert with an About button. The button asks CraftingManager to handle the
 * notification for the stored crafting context, then runs the inherited left-button action.
 */
using Microsoft.Xna.Framework;
using Tellera.TelleraCore.TelleraManagers;


namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxSingle
{
    internal class AlertBoxSingleCrafting : AlertBoxSingle
    {
        /// <summary>
        /// Stored from the constructor so the About button reports the same context the box was
        /// opened with.
        /// </summary>
        private readonly CraftingManager.CraftingContext _craftingContext;

        #region Constructor

        public AlertBoxSingleCrafting(TelleraMainGame game, CraftingManager.CraftingContext context)
            : base(game, "Crafting")
        {
            _craftingContext = context;
            LowerButtonLeft.Text = "About";
            ShowLowerButtonLeft();
        }

        #endregion

        #region Methods
        
        private void ShowAbout()
        {
            // Called only for its effect; this class keeps nothing from it.
            CraftingManager.GetNotificationContext(_craftingContext);
        }
        
        /// <summary>
        /// Show about crafting actions on button click.
        /// </summary>
        protected override void LowerButtonLeftAction()
        {
            // About is handled before the inherited action runs.
            ShowAbout();
            base.LowerButtonLeftAction();
        }

        #endregion
    }
}

/*
 * An alert box that moves to its navigation target when it collapses after being confirmed.
 * Navigation happens before the base collapse handling.
 */
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Items;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes
{
    internal class AlertBoxNavigation : AlertBox
    {
        /// <summary>
        /// Only the constructor taking a target sets this. The others leave the enum's default
        /// unless a caller assigns it.
        /// </summary>
        public NavigationManager.NavigationLocations NavigationTarget;

        public AlertBoxNavigation(TelleraMainGame game, string text)
            : base(game, text)
        {
        }
        public AlertBoxNavigation(TelleraMainGame game, string text, string title, NavigationManager.NavigationLocations navigationTarget)
            : base(game, text, title)
        {
            NavigationTarget = navigationTarget;
        }

        public AlertBoxNavigation(TelleraMainGame game, string text, string title, Texture2D icon)
            : base(game, text, title, icon)
        {
        }

        public AlertBoxNavigation(TelleraMainGame game, Item item)
            : base(game, item)
        {
        }

        public override void AlertBoxCollapsedAction()
        {
            // When Confirm is false the box collapses without navigating.
            if (Confirm)
            {
                NavigationManager.Navigate(CurrentGame, NavigationTarget);
            }
            base.AlertBoxCollapsedAction();
        }
    }
}

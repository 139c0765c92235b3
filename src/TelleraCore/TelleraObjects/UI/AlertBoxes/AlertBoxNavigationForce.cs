/*
 * A navigation alert box that starts with Confirm set, so its collapse navigates to the target
 * unless Confirm is cleared first.
 */
using Tellera.TelleraCore.TelleraManagers;

namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes
{
    class AlertBoxNavigationForce : AlertBoxNavigation
    {
        public AlertBoxNavigationForce(TelleraMainGame game, string text, string title, NavigationManager.NavigationLocations navigationTarget)
            : base(game, text, title, navigationTarget)
        {
            Confirm = true;
        }
    }
}

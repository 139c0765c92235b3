/*
 * A forced navigation alert box with no behaviour of its own; all four arguments pass straight
 * through.
 */
using Tellera.TelleraCore.TelleraManagers;

namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes
{
    class AlertBoxLooted : AlertBoxNavigationForce
    {
        public AlertBoxLooted(TelleraMainGame game, string text, string title, NavigationManager.NavigationLocations navigationTarget)
            : base(game, text, title, navigationTarget)
        {
        }
    }
}

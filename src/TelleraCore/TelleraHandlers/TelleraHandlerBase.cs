/*
 * Base for handler objects that live in GameObjects: keeps the game, removes itself with an
 * unpause on dismissal, and offers a helper that explodes a box and adds it.
 */
using Tellera.TelleraCore.TelleraModes;
using Tellera.TelleraCore.TelleraObjects;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;

namespace Tellera.TelleraCore.TelleraHandlers
{
    public class TelleraHandlerBase : GameFramework.GameObjectBase
    {

        protected TelleraMainGame TelleraGame;

        public TelleraHandlerBase(TelleraMainGame game) : base(game)
        {
            TelleraGame = game;
        }

        /// <summary>
        /// Does nothing once removed, so repeat calls cannot unpause twice.
        /// </summary>
        public virtual void DismissHandler()
        {
            if (!TelleraGame.GameObjects.Contains(this))
            {
                return;
            }

            GameFramework.FrameworkManagers.GameActionManager.UnpauseGame();
            TelleraGame.RemoveObject(this);
        }

        protected static void ShowAlertBox(TelleraMainGame game, UiBox uiBox)
        {
            uiBox.ExplodeObject();
            game.GameObjects.Add(uiBox);
        }

    }
}

using Tellera.GameFramework.FrameworkManagers;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;
using Microsoft.Xna.Framework;

namespace Tellera.TelleraCore.TelleraHandlers
{
    /// <summary>
    /// Shows queued notices of one type one at a time, pausing play while any are showing.
    /// </summary>
    internal class HandlerGameNotifications : TelleraHandlerBase
    {
        private readonly NotificationManager.NotifcationTypes _notifcationType;
        private UiBox _activeNotification;
        private bool _notificationActive;
        private readonly Color _pauseColour;

        public HandlerGameNotifications(TelleraMainGame game, NotificationManager.NotifcationTypes notifcationType)
            : this(game, notifcationType, GameFramework.FrameworkContent.GameColours.LightBlack)
        {
        }

        public HandlerGameNotifications(TelleraMainGame game, NotificationManager.NotifcationTypes notifcationTypes, Color colour)
          : base(game)
        {
            // The colour is set before the first check, so a notice deployed here pauses with it.
            this._pauseColour = colour;
            this._notifcationType = notifcationTypes;
            this.CheckForNotifications(game);
        }

        private bool TouchActive
        {
            get
            {
                return this.TelleraGame.Touches.Count > 0;
            }
        }

        private void CheckForNotifications(GameFramework.GameHost game)
        {
            // Nothing is deployed while a notice is open or the screen is touched, so a held touch
            // cannot dismiss a new notice at once.
            if (this._notificationActive)
                return;
            else if (this.TouchActive)
                return;
            else if (!this.NotifcationsToDeploy())
            {
                this._activeNotification = null;
            }
            else
            {
                // Pausing is skipped if play is already paused, keeping the pause colour already
                // set.
                if (!GameActionManager.GamePaused)
                    GameActionManager.PauseGame(this._pauseColour);
                this._activeNotification = this._activeNotification = NotificationManager.DeployNotification(this._notifcationType);
                game.GameObjects.Add(this._activeNotification);
                this._notificationActive = true;
            }
        }

        private void CheckForCurrentNotificationDismissal(TelleraMainGame game)
        {
            if (!this._notificationActive || this._activeNotification == null || !this._activeNotification.AlertBoxDismissed)
                return;
            this._notificationActive = false;
            // Play resumes only when the queue is empty and this handler is still in the game
            // objects.
            if (this.NotifcationsToDeploy() || !this.TelleraGame.GameObjects.Contains(this))
                return;
            GameActionManager.UnpauseGame();
        }

        private bool NotifcationsToDeploy()
        {
            return NotificationManager.NotifcationsToDeploy(this._notifcationType);
        }

        public bool NotificationsComplete
        {
            get
            {
                // False before any notice has been deployed.
                if (!this._notificationActive && this._activeNotification == null)
                    return false;
                return this._activeNotification.AlertBoxDismissed && !this.NotifcationsToDeploy();
            }
        }

        public void DismissCurrentNotification()
        {
            if (this._activeNotification == null)
                return;
            this._activeNotification.DismissAlertBox();
            // Play stays paused while more notices are queued.
            if (this.NotifcationsToDeploy())
                return;
            GameActionManager.UnpauseGame();
        }

        public override void Update(GameTime gameTime)
        {
            this.CheckForNotifications(this.TelleraGame);
            this.CheckForCurrentNotificationDismissal(this.TelleraGame);
            base.Update(gameTime);
        }
    }
}

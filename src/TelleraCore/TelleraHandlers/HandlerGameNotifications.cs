/*
 * Shows queued notifications of one type one at a time, pausing the game with a chosen colour
 * while a notice is up. Each Update first tries to deploy the next notice, which happens only when
 * none is active and no touch is held. It then checks whether the active notice was dismissed. The
 * game is unpaused only when the queue is empty and this handler is still among the game objects.
 * The constructor also runs one check, so a pending notice appears straight away.
 */
using Tellera.GameFramework.FrameworkManagers;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;
using Microsoft.Xna.Framework;

namespace Tellera.TelleraCore.TelleraHandlers
{
    internal class HandlerGameNotifications : TelleraHandlerBase
    {
        private readonly NotificationManager.NotifcationTypes _notifcationType;
        private UiBox _activeNotification;
        private bool _notificationActive;
        private readonly Color _pauseColour;

        /// <summary>
        /// The pause colour defaults to GameColours.LightBlack.
        /// </summary>
        public HandlerGameNotifications(TelleraMainGame game, NotificationManager.NotifcationTypes notifcationType)
            : this(game, notifcationType, GameFramework.FrameworkContent.GameColours.LightBlack)
        {
        }

        public HandlerGameNotifications(TelleraMainGame game, NotificationManager.NotifcationTypes notifcationTypes, Color colour)
          : base(game)
        {
            // The colour is set before the first check, so a notice deployed here pauses with it.
            _pauseColour = colour;
            _notifcationType = notifcationTypes;
            CheckForNotifications(game);
        }

        private bool TouchActive
        {
            get
            {
                return TelleraGame.Touches.Count > 0;
            }
        }

        private void CheckForNotifications(GameFramework.GameHost game)
        {
            // Deployment waits while a notice is active or any touch is held down.
            if (_notificationActive)
                return;
            else if (TouchActive)
                return;
            else if (!NotifcationsToDeploy())
            {
                // With nothing queued, the reference is cleared, which makes NotificationsComplete
                // read false.
                _activeNotification = null;
            }
            else
            {
                // The game is paused only if it isn't already paused, so an existing pause keeps
                // its colour.
                if (!GameActionManager.GamePaused)
                    GameActionManager.PauseGame(_pauseColour);
                _activeNotification = NotificationManager.DeployNotification(_notifcationType);
                game.GameObjects.Add(_activeNotification);
                _notificationActive = true;
            }
        }

        private void CheckForCurrentNotificationDismissal(TelleraMainGame game)
        {
            if (!_notificationActive || _activeNotification == null || !_activeNotification.AlertBoxDismissed)
                return;
            _notificationActive = false;
            // If more notices are queued, the pause stays on for the next one. The pause also
            // stays on if this handler is no longer in the game objects.
            if (NotifcationsToDeploy() || !TelleraGame.GameObjects.Contains(this))
                return;
            GameActionManager.UnpauseGame();
        }

        private bool NotifcationsToDeploy()
        {
            return NotificationManager.NotifcationsToDeploy(_notifcationType);
        }

        /// <summary>
        /// Reads false before any notice has been shown. Reads true once the current notice is
        /// dismissed and none of this type remain queued.
        /// </summary>
        public bool NotificationsComplete
        {
            get
            {
                if (!_notificationActive && _activeNotification == null)
                    return false;
                return _activeNotification.AlertBoxDismissed && !NotifcationsToDeploy();
            }
        }

        /// <summary>
        /// Unpauses when nothing else is queued but leaves _notificationActive set. The next
        /// Update's dismissal check clears that flag.
        /// </summary>
        public void DismissCurrentNotification()
        {
            if (_activeNotification == null)
                return;
            _activeNotification.DismissAlertBox();
            if (NotifcationsToDeploy())
                return;
            GameActionManager.UnpauseGame();
        }

        public override void Update(GameTime gameTime)
        {
            CheckForNotifications(TelleraGame);
            CheckForCurrentNotificationDismissal(TelleraGame);
            base.Update(gameTime);
        }
    }
}

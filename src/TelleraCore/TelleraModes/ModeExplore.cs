/*
 * Starts an adventure. Reset shows the background, adds a handler for Adventure notifications,
 * clears any pending ones and calls PrepareExplore. That method pauses the game and shows a
 * loading alert that cannot be tapped away. After one second, if this mode is still current, it
 * dismisses the alert and counts the adventure. Update watches for that dismissal to set up the
 * card game, clear the gift flag and save, and the gamepad Back returns to ModeTellera.
 */
using System.Threading.Tasks;
using Tellera.GameFramework.FrameworkContent;
using Tellera.GameFramework.FrameworkManagers;
using Tellera.TelleraCore.TelleraHandlers;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.User;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxSingle;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Tellera.TelleraCore.TelleraModes
{
    public class ModeExplore : GameModeTellera
    {
        private static HandlerGameNotifications _notifcationHandler;
        private static AlertBoxSingleAdventure _loadingNotification;

        public ModeExplore(TelleraMainGame game)
            : base(game)
        {
        }

        /// <summary>
        /// async void, so Reset does not wait for it; Update keeps running frames during the
        /// one-second delay.
        /// </summary>
        public async void PrepareExplore(TelleraMainGame game)
        {
            GameActionManager.PauseGame(Color.White, 1f, 1f);

            _loadingNotification = new AlertBoxSingleAdventure(game);
            _loadingNotification.DisableTapToDismiss();
            game.GameObjects.Add(_loadingNotification);

            //show the notification for a moment before dismissing it
            await Task.Delay(1000);

            // If the mode changed during the delay, for example through the Back button, the alert
            // is left as is and the adventure is not counted.
            if (game.CurrentGameModeHandler != game.GetGameModeHandler<ModeExplore>())
                return;

            _loadingNotification.DismissAlertBox();

            UserStats.TotalTimesAdventured++;

        }

        public static void PrepareCardGame(TelleraMainGame game)
        {
            // The game is unpaused before the card game handler is added and its cards set up.
            GameActionManager.UnpauseGame();

            var cardGame = new HandlerCardGame(game);
            game.GameObjects.Add(cardGame);
            cardGame.SetUpCards(game);
        }

        public override void Reset()
        {
            base.Reset();

            BackgroundManager.ShowBasicBackground(TelleraGame);

            //notification handler
            _notifcationHandler = new HandlerGameNotifications(TelleraGame, NotificationManager.NotifcationTypes.Adventure);
            TelleraGame.GameObjects.Add(_notifcationHandler);

            NotificationManager.ClearNotifications(NotificationManager.NotifcationTypes.Adventure);

            PrepareExplore(TelleraGame);
        }

        public override void Activate()
        {
            // Unlike the other modes, base.Activate runs before Reset here.
            base.Activate();
            Reset();
        }

        public override void Update(GameTime gameTime)
        {
            TelleraGame.UpdateAll(gameTime);

            // The dismissal reads true only once, so the card game is set up once.
            if (_loadingNotification.AlertBoxDismissed)
            {
                PrepareCardGame(TelleraGame);

                // Once the card game starts, the adventure gift is marked as used and the save
                // file is written.
                DataManager.AdventureGiftAvailable = false;
                DataManager.SaveFile();
            }

            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                TelleraGame.SetGameMode<ModeTellera>();
                // Returning skips base.Update for the frame in which the mode is left.
                return;
            }

            base.Update(gameTime);
        }
    }
}

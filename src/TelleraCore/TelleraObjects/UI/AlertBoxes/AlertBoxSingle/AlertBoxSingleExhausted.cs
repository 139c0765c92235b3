/*
 * Alert with an adventure-timer stat bar that closes itself on its first Update in which
 * DataManager reports the adventure gift as available.
 */
using Microsoft.Xna.Framework;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.UI.StatBars;


namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxSingle
{
    internal class AlertBoxSingleExhausted : AlertBoxSingle
    {
        #region Constructor

        public AlertBoxSingleExhausted(TelleraMainGame game, string text)
            : base(game, text)
        {
            ShowStatBar(game, DataManager.Creature, StatBar.BarType.AdventureTimer);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Dismiss alert box if exhausted not active.
        /// </summary>
        private void CheckTimer()
        {
            // Once dismissal has begun, the check stops, so DismissAlertBox is not called again on
            // later frames.
            if (Dismissing) return;
            if (DataManager.AdventureGiftAvailable)
            {
                DismissAlertBox();
            }
        }

        public override void Update(GameTime gameTime)
        {
            // Checked before base.Update, so dismissal starts on the same frame the gift becomes
            // available.
            CheckTimer();
            base.Update(gameTime);
        }   

        #endregion
    }
}

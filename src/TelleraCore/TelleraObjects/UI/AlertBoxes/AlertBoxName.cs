/*
 * Asks for a new creature name through the game keyboard and saves it. Confirming opens the
 * keyboard. Its callback sets the name and raises a static flag, and Update polls that flag to
 * save and close the box.
 */
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.PlatformSpecific;
using Tellera.TelleraCore.TelleraManagers;
using Microsoft.Xna.Framework;

namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes
{
    public class AlertBoxName : AlertBox
    {
        /// <summary>
        /// The flag is shared by every instance, so whichever name box updates next after the
        /// callback handles the dismissal.
        /// </summary>
        static bool _dismissNameBox;

        public AlertBoxName(TelleraMainGame game, string text, string title)
            : base(game, text, title)
        {
        }

        internal void ShowKeyboard()
        {
            CurrentGame.GameKeyboard.BeginShowKeyboardInput(ResolutionCalculator.Device, KeyboardInputCallback, "", "Name your Tellera", "");
        }

        internal static void KeyboardInputCallback(bool result, string text)
        {
            // Cancelled or empty input leaves the name unchanged, but the flag is still raised so
            // the box closes.
            if (result && !string.IsNullOrEmpty(text))
            {
                DataManager.Creature.Name = text;
            }
            _dismissNameBox = true;
        }

        protected override void ConfirmAction()
        {
            Confirm = true;
            ShowKeyboard();
        }

        public override void Update(GameTime gameTime)
        {
            if (_dismissNameBox)
            {
                // Confirm was set before the keyboard opened, so this save also runs when the
                // input was cancelled.
                if (Confirm)
                    DataManager.SaveFile();

                DismissAlertBox();
                _dismissNameBox = false;
            }
            base.Update(gameTime);
        }
    }
}

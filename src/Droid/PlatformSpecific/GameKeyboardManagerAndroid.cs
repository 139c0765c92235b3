/*
 * Shows the framework's text-input dialog on Android and passes the typed text back to the game.
 * The public method refuses while a dialog is already open. Otherwise it stores the callback in
 * shared state and opens the dialog from a new Java thread. InputCallback clears the visible flag,
 * then reports success with the text, or failure with null when no text came back.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace Tellera.Droid.PlatformSpecific
{
    class GameKeyboardManagerAndroid : GameFramework.PlatformSpecific.GameKeyboardManager
    {
        public override void BeginShowKeyboardInput(GraphicsDeviceManager graphics, KeyboardInputCallback callbackFnc, string title, string body, string initialValue)
        {
            // A second request while a dialog is open is dropped, and its callback is never
            // called.
            if (KeyboardInputIsVisible) return;

            KeyboardInputIsVisible = true;
            KeyboardInputCallbackFnc = callbackFnc;

            Java.Lang.Thread thread = new Java.Lang.Thread(() => BeginShowKeyboardInput(title, body,initialValue));
            thread.Start();

        }

        static void BeginShowKeyboardInput(string title, string body, string initialValue)
        {
            Guide.BeginShowKeyboardInput(PlayerIndex.One, title,body,initialValue, InputCallback, null);
        }

        private static void InputCallback(System.IAsyncResult result)
        {
            string text = Guide.EndShowKeyboardInput(result);

            KeyboardInputIsVisible = false;
            if (text != null)
                KeyboardInputCallbackFnc(true, text);
            else
                KeyboardInputCallbackFnc(false, null);
        }
    }
}

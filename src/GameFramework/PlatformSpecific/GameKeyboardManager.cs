/*
 * Holds one pending on-screen keyboard request in static state shared by all instances. A call
 * while the visible flag is set is ignored, so the first request's callback stays stored. Nothing
 * in this base class shows a keyboard or clears the flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.GameFramework.PlatformSpecific
{
    public class GameKeyboardManager
    {
        public delegate void KeyboardInputCallback(bool result, string text);

        public static KeyboardInputCallback KeyboardInputCallbackFnc;
        public static bool KeyboardInputIsVisible;

        public virtual void BeginShowKeyboardInput(GraphicsDeviceManager graphics, KeyboardInputCallback callbackFnc, string title, string body, string initialValue)
        {
            if (KeyboardInputIsVisible) return;
            KeyboardInputIsVisible = true;
            KeyboardInputCallbackFnc = callbackFnc;
        }
    }
}

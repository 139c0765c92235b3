// Stand-in for the Android host: it starts the launcher activity the way Android does. The mouse
// is the touch screen, from the moment the game's window exists; once the game window closes, the
// activity is paused and stopped.
using System.Threading;
using Microsoft.Xna.Framework.Input.Touch;
using Tellera.Droid;
using Tellera.GameFramework;

public static class Launcher
{
    public static void Main()
    {
        new Thread(UseMouseAsTouch) { IsBackground = true }.Start();
        var activity = new MainActivity();
        activity.PerformCreate(null);
        activity.PerformPause();
        activity.PerformStop();
    }

    private static void UseMouseAsTouch()
    {
        while (GameHost.Current == null)
            Thread.Sleep(10);
        TouchPanel.EnableMouseTouchPoint = true;
    }
}

/*
 * The Android game class. Before the shared game runs, it plugs in Android versions of the
 * keyboard, location, settings and store managers and of file read/write.
 */
using Tellera.GameFramework;
using Tellera.TelleraCore;

namespace Tellera.Droid
{
    public class MainGame : TelleraMainGame
    {
        public MainGame()
        {
            GameKeyboard = new PlatformSpecific.GameKeyboardManagerAndroid();
            GameLocation = new PlatformSpecific.GameLocationManagerAndroid();
            GameSettings = new PlatformSpecific.GameSettingsManagerAndroid();
            GameStore = new PlatformSpecific.GameStoreManagerAndroid();
            GameHost.GameReadWrite = new PlatformSpecific.ReadWriteAndroid();
        }
    }

}

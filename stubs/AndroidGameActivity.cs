// Stand-in for MonoGame's Android activity (MonoGame.Framework.Android), which hosts the game.
namespace Microsoft.Xna.Framework
{
    public class AndroidGameActivity : Android.App.Activity
    {
    }
}

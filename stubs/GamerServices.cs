// Stand-in for XNA's on-screen keyboard (Microsoft.Xna.Framework.GamerServices.Guide, gone from
// MonoGame 3.8): the title is shown on the console and the text is read from standard input.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description, string defaultText, AsyncCallback callback, object state)
        {
            Console.WriteLine(string.IsNullOrEmpty(title) ? description : title);
            var input = Task.Factory.StartNew(_ => Console.In.ReadLine(), state, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
            input.ContinueWith(done => callback?.Invoke(done));
            return input;
        }

        /// <summary>
        /// The line typed, or null once input has ended (a cancel).
        /// </summary>
        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return ((Task<string>)result).Result;
        }
    }
}

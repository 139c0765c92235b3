/*
 * Starts the game binary on a virtual 480x800 screen with a window manager, sends alt+F4 to its
 * window after twelve seconds, and checks that everything exits within a minute with code zero.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tellera.Tests
{
    /// <summary>
    /// The game as the launcher starts it, in a process and a screen of its own.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void ClosingTheWindowEndsTheGameAndTheLauncher()
        {
            var start = new ProcessStartInfo("xvfb-run")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardInput = true
            };
            // The -a option picks a free display; bash backgrounds the window manager and the
            // timed key press, then runs the game in the foreground.
            foreach (var argument in new[] { "-a", "-s", "-screen 0 480x800x24", "bash", "-c",
                "matchbox-window-manager -use_titlebar no & (sleep 12; xdotool search --name Tellera key --window %1 alt+F4) & ./Tellera.Droid" })
                start.ArgumentList.Add(argument);
            // A unique data directory per run keeps runs from sharing files.
            start.Environment["XDG_DATA_HOME"] = Path.Combine(Path.GetTempPath(), "tellera-start-" + Guid.NewGuid().ToString("N"));
            using (var game = Process.Start(start))
            {
                // Sixty seconds covers the twelve-second delay plus shutdown.
                Assert.True(game.WaitForExit(60000), "the game did not end");
                Assert.Equal(0, game.ExitCode);
            }
        }
    }
}

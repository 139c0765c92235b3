using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Tellera.Droid;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkManagers;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraModes;
using Xamarin.InAppBilling;
using Xunit;

namespace Tellera.Tests
{
    /// <summary>
    /// The one game of the test run, started on its own thread as MainActivity starts it, with a
    /// component that counts frames and runs the tests' actions on the game thread. Taps are real
    /// mouse clicks on the Xvfb screen, which the game reads as touches.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        public static readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "tellera-tests-" + Process.GetCurrentProcess().Id);

        private readonly Thread _thread;
        private readonly ConcurrentQueue<Action> _actions = new ConcurrentQueue<Action>();
        private long _frame;
        private Exception _failure;
        private Action _everyFrame;

        public MainActivity Activity { get; private set; }
        public MainGame Game { get; private set; }

        private class Driver : GameComponent
        {
            private readonly GameFixture _fixture;

            public Driver(Game game, GameFixture fixture) : base(game)
            {
                _fixture = fixture;
            }

            public override void Update(GameTime gameTime)
            {
                Action action;
                while (_fixture._actions.TryDequeue(out action))
                    action();
                _fixture._everyFrame?.Invoke();
                Interlocked.Increment(ref _fixture._frame);
            }
        }

        public GameFixture()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", SaveFolder);
            // The wild enemy here is a low-level grump002, which knows only two abilities of its own.
            Environment.SetEnvironmentVariable("TELLERA_GPS", "51.522,-0.12");
            Directory.CreateDirectory(SaveFolder);
            _thread = new Thread(RunGame) { IsBackground = true };
            _thread.Start();
            Until(() => Game != null && Game.CurrentGameModeHandler is ModeTellera, 1200);
            Frames(30);
        }

        /// <summary>
        /// What MainActivity.OnCreate does, with the test driver added before game.Run().
        /// </summary>
        private void RunGame()
        {
            try
            {
                var activity = new MainActivity();
                MainActivity.Invoke = activity;
                MainActivity.Products = new List<Product>();
                typeof(MainActivity).GetField("_locMgr", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(activity, activity.GetSystemService(Context.LocationService));
                Activity = activity;
                var game = new MainGame();
                TouchPanel.EnableMouseTouchPoint = true;
                game.Components.Add(new Driver(game, this));
                Game = game;
                game.Run();
            }
            catch (Exception e)
            {
                _failure = e;
            }
        }

        private void CheckAlive()
        {
            if (_failure != null)
                throw new Exception("the game failed", _failure);
            Assert.True(_thread.IsAlive, "the game has ended");
        }

        public void Frames(int count)
        {
            var target = Interlocked.Read(ref _frame) + count;
            var watch = Stopwatch.StartNew();
            while (Interlocked.Read(ref _frame) < target)
            {
                CheckAlive();
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(60), "the game stopped running frames");
                Thread.Sleep(1);
            }
        }

        public void Frame()
        {
            Frames(1);
        }

        /// <summary>
        /// Runs the function on the game thread, between two frames, and returns its result.
        /// </summary>
        public T On<T>(Func<T> function)
        {
            if (Thread.CurrentThread == _thread)
                return function();
            var result = default(T);
            Exception error = null;
            var done = new ManualResetEventSlim();
            _actions.Enqueue(() =>
            {
                try { result = function(); }
                catch (Exception e) { error = e; }
                done.Set();
            });
            var watch = Stopwatch.StartNew();
            while (!done.Wait(10))
            {
                CheckAlive();
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(60), "the game thread did not run the action");
            }
            if (error != null)
                throw new Exception("failed on the game thread", error);
            return result;
        }

        public void On(Action action)
        {
            On(() => { action(); return true; });
        }

        /// <summary>
        /// Runs frames until the condition, checked on the game thread, holds.
        /// </summary>
        public void Until(Func<bool> condition, int maxFrames = 600)
        {
            for (var i = 0; i < maxFrames; i++)
            {
                if (Game != null && On(condition))
                    return;
                if (Game == null) { CheckAlive(); Thread.Sleep(20); } else Frame();
            }
            Assert.True(On(condition), "condition not reached in " + maxFrames + " frames");
        }

        /// <summary>
        /// The probe's value after every update while the action runs, and a few frames after.
        /// </summary>
        public List<T> Record<T>(Func<T> probe, Action during)
        {
            var values = new List<T>();
            On(() => _everyFrame = () => values.Add(probe()));
            during();
            Frames(5);
            On(() => _everyFrame = null);
            return values;
        }

        private static void Xdotool(string arguments)
        {
            using (var process = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false }))
                process.WaitForExit();
        }

        /// <summary>
        /// Presses and lifts at a point of the 480x800 screen, with frames between.
        /// </summary>
        public void Tap(Vector2 position)
        {
            Xdotool(string.Format("mousemove {0} {1} mousedown 1", (int)position.X, (int)position.Y));
            Frames(3);
            Xdotool("mouseup 1");
            Frames(3);
        }

        /// <summary>
        /// Drags from one point to another, a step a frame. Moves made while the button is held are
        /// relative, since the game's window sees only those during a drag.
        /// </summary>
        public void Slide(Vector2 from, Vector2 to, int steps)
        {
            Xdotool(string.Format("mousemove {0} {1} mousedown 1", (int)from.X, (int)from.Y));
            Frame();
            var step = (to - from) / steps;
            for (var i = 1; i <= steps; i++)
            {
                Xdotool(string.Format("mousemove_relative -- {0} {1}", (int)step.X, (int)step.Y));
                Frame();
            }
            Xdotool("mouseup 1");
            Frames(3);
        }

        /// <summary>
        /// Taps the middle of what the sprite shows.
        /// </summary>
        public void Tap(SpriteObject sprite)
        {
            Tap(On(() => sprite.BoundingBox.Center.ToVector2()));
        }

        /// <summary>
        /// Waits for a button with this caption, or this icon (or, with none, this texture), and taps
        /// it.
        /// </summary>
        public void TapButton(string textOrIcon)
        {
            ButtonObject button = null;
            Until(() => (button = Game.GameObjects.OfType<ButtonObject>().LastOrDefault(b => b.Scale.X > 0.1f && (b.Text == textOrIcon
                || (Game.Textures.ContainsKey(textOrIcon) && (b.SpriteIcon ?? b.SpriteTexture) == Game.Textures[textOrIcon])))) != null
                && !button.IsCollapsingOrExploding && !button.MoveAnimationOccurring);
            Tap(button);
        }

        /// <summary>
        /// Replaces the player's creature with a new one of this kind and level, with the
        /// abilities of its level and full health.
        /// </summary>
        public CreatureObject UseCreature(string key, int level)
        {
            return On(() =>
            {
                var creature = GameFileAccess.GetCreature(Game, key);
                creature.Xp = StatManager.LevelToXp(level);
                creature.GenerateCreatureAbilities();
                creature.FullyHeal();
                DataManager.Creature = creature;
                return creature;
            });
        }

        public T Find<T>(Func<T, bool> match = null) where T : GameObjectBase
        {
            return On(() => Game.GameObjects.OfType<T>().FirstOrDefault(item => match == null || match(item)));
        }

        public bool Paused
        {
            get { return On(() => GameActionManager.GamePaused); }
        }

        /// <summary>
        /// Closes pop-ups with a tap outside them, until the game is no longer paused.
        /// </summary>
        public void DismissPopups()
        {
            for (var i = 0; i < 20 && Paused; i++)
            {
                Frames(20);
                Tap(new Vector2(240, 30));
                Frames(20);
            }
            Assert.False(Paused);
        }

        /// <summary>
        /// Taps outside the pop-ups until the condition holds.
        /// </summary>
        public void TapOutsideUntil(Func<bool> condition)
        {
            for (var i = 0; i < 20 && !On(condition); i++)
            {
                Tap(new Vector2(240, 30));
                Frames(30);
            }
            Assert.True(On(condition));
        }

        /// <summary>
        /// Opens the screen and taps the first shown item that matches.
        /// </summary>
        public void TapItemOn(NavigationManager.NavigationLocations screen, Func<Tellera.TelleraCore.TelleraObjects.Items.Item, bool> match)
        {
            On(() => NavigationManager.Navigate(Game, screen));
            Until(() => Game.GameObjects.OfType<Tellera.TelleraCore.TelleraObjects.Items.Item>().Any(match));
            Frames(30);
            Tap(Find(match));
        }

        /// <summary>
        /// Taps the target again until the condition holds, for buttons that answer only at
        /// some moments.
        /// </summary>
        public void TapUntil(Func<SpriteObject> target, Func<bool> condition)
        {
            for (var i = 0; i < 20 && !On(condition); i++)
            {
                var sprite = On(target);
                if (sprite != null)
                    Tap(sprite);
                Frames(30);
            }
            Assert.True(On(condition));
        }

        /// <summary>
        /// Drops what earlier steps left queued on every screen, then goes to the home screen.
        /// </summary>
        public void GoHome()
        {
            On(() =>
            {
                foreach (NotificationManager.NotifcationTypes type in Enum.GetValues(typeof(NotificationManager.NotifcationTypes)))
                    NotificationManager.ClearNotifications(type);
                CraftingManager.ShowCraftingMenu = false;
                NavigationManager.Navigate(Game, NavigationManager.NavigationLocations.ModeTellera);
            });
            Frames(20);
            DismissPopups();
        }

        public void Dispose()
        {
            if (_thread.IsAlive)
            {
                _actions.Enqueue(() => Game.Exit());
                _thread.Join(10000);
            }
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}

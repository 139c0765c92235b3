/*
 * Tests the tap and screen-change rules of the framework on the shared game, using a home-menu
 * button as the tapped target and the bag as the other screen.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Tellera.GameFramework.FrameworkManagers;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraModes;
using Tellera.TelleraCore.TelleraObjects.UI.Menus;
using Xunit;

namespace Tellera.Tests
{
    /// <summary>
    /// The framework's rules that every screen rests on: taps and screen changes.
    /// </summary>
    [Collection("Game")]
    public class FrameworkTests
    {
        private readonly GameFixture _game;

        public FrameworkTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void ATapGivesActionCompleteForExactlyOneUpdateAndNoneWhilePaused()
        {
            _game.GoHome();
            var button = _game.Find<MenuTellera>().SubMenuDictionary.Keys.First();
            var position = _game.On(() => button.Position);

            // Record samples ActionComplete once per update during the tap and for five frames
            // after, so a single true shows the flag lasts exactly one update.
            var pulses = _game.Record(() => button.ActionComplete, () => _game.Tap(position));
            Assert.Equal(1, pulses.Count(pulse => pulse));

            _game.On(() => GameActionManager.PauseGame());
            pulses = _game.Record(() => button.ActionComplete, () => _game.Tap(position));
            // Unpausing comes before the assertion, so a failed check does not leave the shared
            // game paused.
            _game.On(() => GameActionManager.UnpauseGame());
            Assert.DoesNotContain(true, pulses);
        }

        [Fact]
        public void ChangingModeDeactivatesTheOldScreenAndActivatesTheNew()
        {
            _game.GoHome();
            Assert.NotNull(_game.Find<MenuTellera>());

            _game.On(() => NavigationManager.Navigate(_game.Game, NavigationManager.NavigationLocations.ModeBag));
            _game.Frames(5);
            Assert.IsType<ModeBag>(_game.On(() => _game.Game.CurrentGameModeHandler));
            // The home menu must be gone once the bag screen is active.
            Assert.Null(_game.Find<MenuTellera>());

            _game.GoHome();
            Assert.IsType<ModeTellera>(_game.On(() => _game.Game.CurrentGameModeHandler));
            Assert.NotNull(_game.Find<MenuTellera>());
        }
    }
}

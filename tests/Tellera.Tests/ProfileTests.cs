/*
 * Drives the profile screens through the shared game fixture and checks five behaviours: how
 * badges are listed, switching a badge's effect on and off, wearing a badge as the profile icon,
 * badges unlocking on the home screen from user statistics, and the sound setting. Each test first
 * sets game state directly through _game.On. It then navigates and taps as a player would, waiting
 * with Until and Frames for the screen to settle before it asserts. All tests in the "Game"
 * collection share one fixture and xUnit runs them one after another, so state one test leaves
 * behind is what later tests start from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.PlatformSpecific;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraModes;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxItems;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Tellera.TelleraCore.TelleraObjects.User;
using Xunit;
using Locations = Tellera.TelleraCore.TelleraManagers.NavigationManager.NavigationLocations;

namespace Tellera.Tests
{
    /// <summary>
    /// The profile, badges and the sound setting.
    /// </summary>
    [Collection("Game")]
    public class ProfileTests
    {
        /// <summary>
        /// The running game, shared with every other test class in the "Game" collection.
        /// </summary>
        private readonly GameFixture _game;

        public ProfileTests(GameFixture game)
        {
            _game = game;
        }

        /// <summary>
        /// Reaches the badge list by tapping the user icon on the user-info screen. The 30 frames
        /// after the mode switch give the badge items time to be placed before anything taps them.
        /// </summary>
        private void OpenBadges()
        {
            // Starts from home so the navigation always begins on a known screen.
            _game.GoHome();
            _game.On(() => NavigationManager.Navigate(_game.Game, Locations.ModeUserInfo));
            _game.Frames(30);
            _game.Tap(_game.On(() => DataManager.User.UserIcon));
            _game.Until(() => _game.Game.CurrentGameModeHandler is ModeUserBadges);
            _game.Frames(30);
        }

        /// <summary>
        /// Taps the ItemBadge with the given key and waits until its AlertBoxItemBadge is on
        /// screen, so callers can tap that box's buttons next.
        /// </summary>
        private void TapBadge(string key)
        {
            _game.Tap(_game.Find<ItemBadge>(b => b.Key == key));
            _game.Until(() => _game.Game.GameObjects.OfType<AlertBoxItemBadge>().Any());
            _game.Frames(30);
        }

        [Fact]
        public void TheProfileShowsTheBadgesWithLockedOnesDescribedOnly()
        {
            // Removing badge004 makes sure it is locked, whatever earlier tests unlocked.
            _game.On(() => DataManager.User.UnlockedBadges.Remove("badge004"));
            OpenBadges();
            // Eight badges are expected in the list, locked ones included.
            Assert.Equal(8, _game.On(() => _game.Game.GameObjects.OfType<ItemBadge>().Count()));
            TapBadge("badge004");
            Assert.Contains("Defeat 10 creatures", _game.On(() => _game.Game.GameObjects.OfType<AlertBoxItemBadge>().First().Description));
            // A locked badge's box offers neither Activate nor Wear.
            Assert.DoesNotContain(_game.On(() => _game.Game.GameObjects.OfType<ButtonObject>().Select(b => b.Text).ToList()), text => text == "Activate" || text == "Wear");
            _game.GoHome();
        }

        [Fact]
        public void SwitchingABadgeOnAppliesItsEffectsAndOffTakesThemAway()
        {
            // Unlocks badge002 and makes sure it is switched off, calling ToggleBadge only if it
            // is on, so the box offers Activate.
            _game.On(() => { DataManager.User.UnlockBadge("badge002"); if (DataManager.User.IsBadgeActivated("badge002")) DataManager.User.ToggleBadge("badge002"); });
            // Baseline battle XP alteration. Activating is expected to add 0.5 to it, and
            // deactivating to bring it back, compared to 3 decimal places.
            var xp = _game.On(() => UserBadgeData.XpGainAlterationBattle);
            OpenBadges();
            TapBadge("badge002");
            _game.TapButton("Activate");
            _game.Until(() => _game.Game.GameObjects.OfType<AlertBoxPinActivated>().Any());
            Assert.Equal(xp + 0.5f, _game.On(() => UserBadgeData.XpGainAlterationBattle), 3);
            _game.DismissPopups();

            TapBadge("badge002");
            _game.TapButton("Deactivate");
            // Waits on the user data itself, since deactivating is not checked through a popup
            // here.
            _game.Until(() => !DataManager.User.IsBadgeActivated("badge002"));
            Assert.Equal(xp, _game.On(() => UserBadgeData.XpGainAlterationBattle), 3);
            _game.GoHome();
        }

        [Fact]
        public void AnUnlockedBadgeIsWornAsTheProfileIcon()
        {
            _game.On(() => DataManager.User.UnlockBadge("badge003"));
            OpenBadges();
            TapBadge("badge003");
            _game.TapButton("Wear");
            // Wearing a badge is expected to return to the home mode, ModeTellera.
            _game.Until(() => _game.Game.CurrentGameModeHandler is ModeTellera);
            Assert.Equal("badge003", _game.On(() => DataManager.User.UserIcon.Key));
            // Puts back the first badge as the icon so later tests see the default, whose name is
            // "Novice Badge".
            _game.On(() => DataManager.User.SetUserIcon(GameFileAccess.GetBadgeFirst(_game.Game)));
            Assert.Equal("Novice Badge", _game.On(() => DataManager.User.UserIcon.Name));
            _game.GoHome();
        }

        [Fact]
        public void BadgesUnlockOnTheHomeScreenWhenEachGoalReadsItsOwnCounter()
        {
            // Removes three badges so they must be earned again, clears droppings, and sets three
            // user statistics. The fed timer is set to now, so no time has passed on it, and the
            // hygiene timer to four days ago. Reaching home is then expected to unlock badge002
            // and badge007 but not badge006.
            _game.On(() =>
            {
                foreach (var key in new[] { "badge002", "badge006", "badge007" })
                    DataManager.User.UnlockedBadges.Remove(key);
                PoopManager.PoopList.Clear();
                UserStats.PhysicalAttacksUsed = 20;
                UserStats.TimeFedBelowMin = TimeCalculator.GetTimeNow();
                UserStats.TimeHygineBelowMin = TimeCalculator.GetTimeNow().AddDays(-4);
            });
            _game.GoHome();
            var unlocked = _game.On(() => DataManager.User.UnlockedBadges.Keys.ToList());
            Assert.Contains("badge002", unlocked);
            Assert.Contains("badge007", unlocked);
            Assert.DoesNotContain("badge006", unlocked);
        }

        [Fact]
        public void TheSpeakerButtonTurnsSoundOffAndTheChoiceHoldsAfterARestart()
        {
            _game.GoHome();
            // Volume starts at 1 so the first tap on the speaker turns sound off.
            _game.On(() => _game.Game.GameSettings.SetValue("SoundEffectsVolume", 1f));
            _game.On(() => NavigationManager.Navigate(_game.Game, Locations.ModeUserInfo));
            _game.Frames(30);
            _game.Tap(_game.Find<AudioButton>());
            _game.Frames(5);
            Assert.Equal(0f, _game.On(() => SoundEffect.MasterVolume));
            // A new instance of the same settings type stands in for a restart, so the value it
            // returns must come from storage. If nothing were stored, GetValue would return the
            // default of 1 and the assert would fail.
            var restarted = (GameSettingsManager)Activator.CreateInstance(_game.On(() => _game.Game.GameSettings.GetType()));
            Assert.Equal(0f, restarted.GetValue("SoundEffectsVolume", 1f));

            _game.Tap(_game.Find<AudioButton>());
            _game.Frames(5);
            Assert.Equal(1f, _game.On(() => SoundEffect.MasterVolume));
            var speaker = _game.Find<AudioButton>();
            // With sound back on, the speaker draws from half its texture's width across. For
            // example, a 64-pixel-wide texture gives SourceRect.X = 32.
            Assert.Equal(_game.On(() => speaker.SpriteTexture.Width / 2), _game.On(() => speaker.SourceRect.X));
            _game.GoHome();
        }
    }
}

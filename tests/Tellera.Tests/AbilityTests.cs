/*
 * Drives the shared game by taps on its screens to check how abilities are equipped, unequipped
 * and forgotten, how a virus teaches one, and how the timers catch up after time away. The class
 * is in xUnit's "Game" collection, so it shares one GameFixture with the other classes there and
 * none of them run in parallel. Earlier tests leave the game where they ended, so each test first
 * builds its own creature, through Grump or UseCreature, before tapping and asserting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Xunit;
using Locations = Tellera.TelleraCore.TelleraManagers.NavigationManager.NavigationLocations;

namespace Tellera.Tests
{
    /// <summary>
    /// The creature's abilities, and its life over time.
    /// </summary>
    [Collection("Game")]
    public class AbilityTests
    {
        /// <summary>
        /// The fixture xUnit hands to every class in the "Game" collection, so game state carries
        /// over from test to test.
        /// </summary>
        private readonly GameFixture _game;

        public AbilityTests(GameFixture game)
        {
            _game = game;
        }

        /// <summary>
        /// A grown grump001 that knows Bite, Hothead and Terrify, with Bite and Hothead equipped.
        /// </summary>
        private CreatureObject Grump()
        {
            var creature = _game.UseCreature("grump001", 12);
            return _game.On(() =>
            {
                // Emptying the equipped slots first leaves slot Three free, which the equip test
                // below relies on.
                creature.EquippedAbilities.Clear();
                creature.SetAbilityInventory(new List<string> { "Bite", "Hothead", "Terrify" });
                // The casts take the first two entries of the inventory just set, which the
                // summary above names as Bite and Hothead.
                creature.Equip(CreatureObject.EquipmentSlot.One, (ItemAbility)creature.ItemInventory[0]);
                creature.Equip(CreatureObject.EquipmentSlot.Two, (ItemAbility)creature.ItemInventory[1]);
                // An empty bag lets the virus test count exactly the items it adds.
                DataManager.User.SetItemInventory(new List<Item>());
                return creature;
            });
        }

        [Fact]
        public void AnAbilityIsEquippedIntoASlotThenUnequippedThenForgotten()
        {
            var creature = Grump();
            // Terrify is the one known ability left unequipped, so Equip must ask for a slot.
            _game.TapItemOn(Locations.ModeCreatureAbilities, item => item.Key == "Terrify");
            _game.TapButton("Equip");
            // Three buttons means the slot choice is on screen; the thirty frames give it time to
            // settle before the tap.
            _game.Until(() => _game.Game.GameObjects.OfType<AbilityButton>().Count() == 3);
            _game.Frames(30);
            // Slot Three is the only free one, since Grump filled One and Two.
            _game.Tap(_game.Find<AbilityButton>(b => b.EquipmentSlot == CreatureObject.EquipmentSlot.Three));
            _game.Until(() => creature.GetEquippedAbilities().ContainsValue("Terrify"));

            _game.TapItemOn(Locations.ModeCreatureAbilities, item => item.Key == "Terrify");
            _game.TapButton("Unequip");
            _game.Until(() => !creature.GetEquippedAbilities().ContainsValue("Terrify"));

            _game.TapItemOn(Locations.ModeCreatureAbilities, item => item.Key == "Terrify");
            _game.TapButton("Forget");
            // Forgetting only takes effect once the confirmation's check button is tapped.
            _game.TapButton("ButtonIconCheck");
            _game.Until(() => !creature.GetAbilityKeyList().Contains("Terrify"));
            // Assert.Equal compares the arrays in order, so the two abilities left must also keep
            // their order.
            Assert.Equal(new[] { "Bite", "Hothead" }, _game.On(() => creature.GetAbilityKeyList()));
        }

        [Fact]
        public void ANewCreatureEquipsItsDamageAbilityThenItsHighestOthers()
        {
            // No Grump here: the slots hold whatever the game equipped by itself for a new
            // level-20 creature.
            var creature = _game.UseCreature("grump001", 20);
            // The values are sorted because a dictionary's Values come in no promised order.
            Assert.Equal(new[] { "Bite", "LuckyStrike", "Terrify" }, _game.On(() => creature.GetEquippedAbilities().Values.OrderBy(key => key).ToArray()));
        }

        [Fact]
        public void AVirusTeachesANewAbilityAndIsKeptForOneAlreadyKnown()
        {
            var creature = Grump();
            // Grump already knows Bite, so this virus must be refused.
            _game.On(() => DataManager.User.AddItemToInventory(VirusGenerator.GenerateVirus(_game.Game, "Bite"), 1));
            _game.TapItemOn(Locations.ModeBag, item => item.ItemType == Item.ItemTypes.Virus);
            _game.TapButton("Infect");
            _game.Until(() => _game.Game.GameObjects.OfType<Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBox>().Any(b => b.Description == creature.Name + " already knows this!"));
            // The refused virus stays in the bag, so it still holds exactly that one item.
            Assert.Single(_game.On(() => DataManager.User.GetItemInventory()));
            _game.DismissPopups();

            // The bag is replaced with a single Spark virus, so an empty bag afterwards shows the
            // virus was used up.
            _game.On(() => DataManager.User.SetItemInventory(new List<Item> { VirusGenerator.GenerateVirus(_game.Game, "Spark") }));
            _game.TapItemOn(Locations.ModeBag, item => item.ItemType == Item.ItemTypes.Virus);
            _game.TapButton("Infect");
            _game.Until(() => creature.GetAbilityKeyList().Contains("Spark"));
            Assert.Empty(_game.On(() => DataManager.User.GetItemInventory()));
            // Spark also lands in an equipped slot, the free slot Three.
            Assert.Contains("Spark", _game.On(() => creature.GetEquippedAbilities().Values.ToList()));
            _game.GoHome();
        }

        [Fact]
        public void TimeAwayIsCaughtUpOnTheTimers()
        {
            var creature = Grump();
            _game.GoHome();
            _game.On(() =>
            {
                creature.Fed.UpdateStat(8);
                creature.Affection.UpdateStat(50);
                // A buff dated 25 hours back, which the IsBuffed assert below expects to be gone
                // after the catch-up.
                creature.AttachBuff(new CreatureBuff(new Dictionary<string, int> { { "Str", 2 } }, TimeCalculator.GetTimeNow().AddHours(-25)));
                PoopManager.PoopList.Clear();
                DesireManager.ClearDesire();
                // The chained assignment sets all four timers to zero.
                TimerManager.TimerFed = TimerManager.TimerPoop = TimerManager.TimerHp = TimerManager.TimerAffection = 0;
                // Taking a copy of the keys first means the dictionary is not written to while its
                // own key collection is being enumerated.
                foreach (var interval in TimerManager.UpdateTimes.Keys.ToList())
                    TimerManager.UpdateTimes[interval] = TimeCalculator.GetTimeNow().AddHours(-25);
                // Putting every interval 25 hours back makes each one overdue, which the HasDesire
                // and RefreshShop asserts rely on.
                DataManager.TimeOfSave = TimeCalculator.GetTimeNow().AddHours(-10.5);
            });
            _game.Frames(5);

            // Over 10.5 hours Fed drops from 8 to 6 without the badge, and Affection rises from 50
            // to 60.
            Assert.Equal(6, _game.On(() => creature.Fed.GetValue()));
            Assert.Single(_game.On(() => PoopManager.PoopList.ToList()));
            Assert.Equal(60, _game.On(() => creature.Affection.GetValue()));
            Assert.False(_game.On(() => creature.IsBuffed));
            Assert.True(_game.On(() => DesireManager.HasDesire));
            Assert.True(_game.On(() => ShopManager.RefreshShop));
            // The save time is set back to now, so the catch-up also saved the game.
            Assert.True(_game.On(() => (TimeCalculator.GetTimeNow() - DataManager.TimeOfSave).TotalSeconds < 60));
            _game.DismissPopups();
        }
    
        [Fact]
        public void AFedBadgeLengthensEveryHungerTick()
        {
            var creature = Grump();
            _game.GoHome();
            _game.On(() =>
            {
                DataManager.User.UnlockBadge("badge006");
                // Toggled only when it is off, so the badge ends up active whatever state an
                // earlier test left it in.
                if (!DataManager.User.IsBadgeActivated("badge006"))
                    DataManager.User.ToggleBadge("badge006");
                creature.Fed.UpdateStat(8);
                TimerManager.TimerFed = 0;
                DataManager.TimeOfSave = TimeCalculator.GetTimeNow().AddHours(-10.5);
            });
            _game.Frames(5);
            // TimerFed is read before the badge is switched back off, so later tests sharing the
            // game run without it.
            var timerFed = _game.On(() => TimerManager.TimerFed);
            _game.On(() => DataManager.User.ToggleBadge("badge006"));

            // With the badge the same 10.5 hours cost one point of Fed, from 8 to 7, rather than
            // two.
            Assert.Equal(7, _game.On(() => creature.Fed.GetValue()));
            // The range is three hours give or take five seconds: 10795 to 10805.
            Assert.InRange(timerFed, 3 * 3600 - 5, 3 * 3600 + 5);
            _game.DismissPopups();
        }
    }
}

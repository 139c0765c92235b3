/*
 * Plays battles and explorations through taps from the home screen's adventure menu, checking
 * rewards, defeat, cancelling, practice, fleeing, item use in battle and exploring until it is
 * exhausted. Every test starts with GrownCreature, which puts a grump001 at home with an empty
 * bag. StartAdventure then opens the menu's second submenu and taps the button for a battle or an
 * exploration. Battle tests wait on BattleManager.BattleActive and often tilt the fight by setting
 * stats directly, such as an Hp of 1 or an enemy Str and Mag of 0. Each test then taps its way
 * back to ModeTellera and dismisses popups for the next one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraHandlers;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraModes;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxSingle;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Tellera.TelleraCore.TelleraObjects.UI.Menus;
using Tellera.TelleraCore.TelleraObjects.User;
using Xunit;
using Locations = Tellera.TelleraCore.TelleraManagers.NavigationManager.NavigationLocations;

namespace Tellera.Tests
{
    /// <summary>
    /// Battles and explorations, started from the home screen's adventure menu.
    /// </summary>
    [Collection("Game")]
    public class AdventureTests
    {
        private readonly GameFixture _game;

        public AdventureTests(GameFixture game)
        {
            _game = game;
        }

        /// <summary>
        /// The level defaults to 20; passing 1 gives the egg that
        /// AnEggAndTurnedOffLocationAreAskedBeforeTheBattle needs.
        /// </summary>
        private CreatureObject GrownCreature(int level = 20)
        {
            _game.UseCreature("grump001", level);
            _game.On(() =>
            {
                DataManager.User.SetItemInventory(new List<Item>());
                DataManager.AdventureGiftAvailable = true;
            });
            // The adventure menu lives on the home screen, so each test starts there.
            _game.GoHome();
            // The creature is read back from DataManager instead of being taken from UseCreature's
            // return value.
            return _game.On(() => DataManager.Creature);
        }

        private void StartAdventure(Locations location)
        {
            var menu = _game.Find<MenuTellera>();
            // Taps the second submenu entry again and again until it reports focus.
            _game.TapUntil(() => menu.SubMenuDictionary.Keys.ElementAt(1), () => menu.SubMenuDictionary.Keys.ElementAt(1).Focus);
            // Waits for an adventure button whose move animation has finished before tapping one.
            _game.Until(() => _game.Game.GameObjects.OfType<AdventureButton>().Any(b => !b.MoveAnimationOccurring));
            _game.Tap(_game.Find<AdventureButton>(b => b.NavigationLocation == location));
        }

        private CreatureObject Enemy()
        {
            // The enemy is the first participant that is not the user's creature, or null when
            // there is none.
            return _game.On(() => BattleManager.BattleParticipants.FirstOrDefault(c => !c.IsUserCreature));
        }

        private void WaitForBattle()
        {
            _game.Until(() => BattleManager.BattleActive, 900);
        }

        [Fact]
        public void AWonBattleGivesXpLootAndTheDefeatedCount()
        {
            var creature = GrownCreature();
            var xp = _game.On(() => creature.Xp);
            var defeated = _game.On(() => UserStats.TotalCreaturesDefeated);
            StartAdventure(Locations.ModeBattle);
            WaitForBattle();
            var enemy = Enemy();
            // No ability stands in two of the enemy's slots.
            var equipped = _game.On(() => enemy.GetEquippedAbilities().Values.ToList());
            // Distinct keeps first occurrences in order, so a duplicate makes the sequences
            // differ: Bite, Bite, Spark gives Bite, Spark.
            Assert.Equal(equipped.Distinct(), equipped);
            // With the enemy at 1 Hp, one hit from slot One should end the fight, and the loop
            // allows up to ten turns.
            _game.On(() => enemy.Hp.UpdateStat(1));
            for (var i = 0; i < 10 && !_game.On(() => enemy.IsDead); i++)
            {
                // Each turn waits for the creature's turn or the enemy's death, so the tap only
                // comes while the creature may act.
                _game.Until(() => creature.BattleTurnActive || enemy.IsDead, 900);
                if (!_game.On(() => enemy.IsDead))
                    _game.Tap(_game.On(() => creature.EquippedAbilities[CreatureObject.EquipmentSlot.One]));
                _game.Frames(60);
            }
            // Tapping outside clears the result screens until the game is back home.
            _game.TapOutsideUntil(() => _game.Game.CurrentGameModeHandler is ModeTellera);

            Assert.True(_game.On(() => creature.Xp) > xp);
            Assert.Equal(defeated + 1, _game.On(() => UserStats.TotalCreaturesDefeated));
            // The bag was emptied in GrownCreature, so a single item here is the battle's loot.
            Assert.Single(_game.On(() => DataManager.User.GetItemInventory()));
            _game.DismissPopups();
        }

        [Fact]
        public void ALostBattleShowsDeadAndTheCreatureIsDeadAtHome()
        {
            var creature = GrownCreature();
            StartAdventure(Locations.ModeBattle);
            WaitForBattle();
            // At 1 Hp the creature falls to the enemy's first hit, and the test waits for the DEAD
            // text.
            _game.On(() => creature.Hp.UpdateStat(1));
            _game.Until(() => _game.Game.GameObjects.OfType<Tellera.GameFramework.SpriteObjects.TextObject>().Any(t => t.Text == "DEAD"), 1800);
            _game.Frames(60);
            _game.TapOutsideUntil(() => _game.Game.CurrentGameModeHandler is ModeTellera);
            Assert.True(_game.On(() => DataManager.Creature.IsDead));
            _game.DismissPopups();
        }

        [Fact]
        public void CancellingTheFirstSearchGoesHomeAndPracticeFightsAtTheCreaturesLevel()
        {
            var creature = GrownCreature();
            StartAdventure(Locations.ModeBattle);
            // Cancelling the first search goes straight home; the second search below offers
            // Practice.
            _game.TapButton("Cancel");
            _game.Until(() => _game.Game.CurrentGameModeHandler is ModeTellera);
            _game.DismissPopups();

            StartAdventure(Locations.ModeBattle);
            _game.TapButton("Practice");
            WaitForBattle();
            // Between 19 and 21 means within one level of the creature's 20.
            Assert.InRange(_game.On(() => Enemy().Level), 19, 21);
            _game.GoHome();
        }

        [Fact]
        public void AnEggAndTurnedOffLocationAreAskedBeforeTheBattle()
        {
            GrownCreature(1);
            StartAdventure(Locations.ModeBattle);
            // A level-1 creature is asked "Really Fight?" before the battle can start.
            _game.Until(() => _game.Game.GameObjects.OfType<AlertBoxNavigation>().Any(b => b.Title == "Really Fight?"));
            _game.DismissPopups();

            GrownCreature();
            // This variable makes the stubbed LocationManager report every provider off, which
            // brings up the "GPS Disabled" alert.
            Environment.SetEnvironmentVariable("TELLERA_LOCATION_OFF", "1");
            try
            {
                StartAdventure(Locations.ModeBattle);
                _game.Until(() => _game.Game.GameObjects.OfType<AlertBoxNavigation>().Any(b => b.Title == "GPS Disabled"));
                _game.TapButton("ButtonIconCheck");
                _game.Until(() => _game.Game.CurrentGameModeHandler is ModeBattle);
            }
            finally
            {
                // Cleared in finally, so the variable is removed even when the test fails and
                // later tests sharing the process see location on.
                Environment.SetEnvironmentVariable("TELLERA_LOCATION_OFF", null);
            }
            WaitForBattle();
            _game.GoHome();
        }

        [Fact]
        public void ATonicUsedInBattleHealsAndCostsTheTurnWhileOtherItemsAreDisabled()
        {
            var creature = GrownCreature();
            _game.On(() =>
            {
                DataManager.User.AddItemToInventory(TonicGenerator.GenerateHpTonic(_game.Game, Item.ItemRarity.Rare), 1);
                DataManager.User.AddItemToInventory(GameFileAccess.GetItem(_game.Game, "Rock"), 1);
            });
            StartAdventure(Locations.ModeBattle);
            WaitForBattle();
            // A harmless enemy and 10 Hp keep the creature alive, and any heal shows as Hp above
            // 10.
            _game.On(() => { Enemy().Str.UpdateStat(0); Enemy().Mag.UpdateStat(0); creature.Hp.UpdateStat(10); });
            // Back from the bag resumes the battle once, not again on every frame.
            _game.TapUntil(() => _game.Game.GameObjects.OfType<MenuBattle>().First().BagButton, () => _game.Game.GameObjects.OfType<Item>().Any(i => i.ItemType == Item.ItemTypes.Tonic));
            _game.TapButton("ButtonIconBack");
            _game.Until(() => BattleManager.BattleActive);
            // The distinct MenuBattle objects seen over ten frames must come to one; a menu
            // rebuilt on any frame would add another.
            Assert.Single(_game.Record(() => _game.Game.GameObjects.OfType<MenuBattle>().First(), () => _game.Frames(10)).Distinct());
            _game.TapUntil(() => _game.Game.GameObjects.OfType<MenuBattle>().First().BagButton, () => _game.Game.GameObjects.OfType<Item>().Any(i => i.ItemType == Item.ItemTypes.Tonic));
            _game.Until(() => _game.Game.GameObjects.OfType<Item>().Any(i => i.ItemType == Item.ItemTypes.Tonic));
            _game.Frames(30);
            // Only the tonic may be used in battle, so the Rock is shown disabled.
            Assert.False(_game.On(() => _game.Game.GameObjects.OfType<Item>().First(i => i.Key == "Rock").Enabled));
            _game.Tap(_game.Find<Item>(i => i.ItemType == Item.ItemTypes.Tonic));
            _game.TapButton("Use");
            // Hp above 10 shows the heal, and an active battle shows the fight went on after the
            // turn was spent.
            _game.TapOutsideUntil(() => creature.Hp.GetValue() > 10 && BattleManager.BattleActive);
            // One item left: the tonic was used up and the Rock is still there.
            Assert.Equal(1, _game.On(() => DataManager.User.GetItemInventory().Count));
            _game.GoHome();
        }

        [Fact]
        public void FleeingABattleGoesHomeWithNoReward()
        {
            var creature = GrownCreature();
            var xp = _game.On(() => creature.Xp);
            StartAdventure(Locations.ModeBattle);
            WaitForBattle();
            // A harmless enemy keeps the creature alive until the flee is confirmed.
            _game.On(() => { Enemy().Str.UpdateStat(0); Enemy().Mag.UpdateStat(0); });
            _game.TapUntil(() => _game.Game.GameObjects.OfType<MenuBattle>().First().EscapeButton, () => _game.Game.GameObjects.OfType<UiBox>().Any(b => b.Title == "Flee?"));
            _game.TapButton("ButtonIconCheck");
            _game.Until(() => _game.Game.CurrentGameModeHandler is ModeTellera, 900);
            // Unchanged Xp and an empty bag show that fleeing gives no reward.
            Assert.Equal(xp, _game.On(() => creature.Xp));
            Assert.Empty(_game.On(() => DataManager.User.GetItemInventory()));
            _game.DismissPopups();
        }

        [Fact]
        public void ExploringGivesTheLootOfAPickedCardAndIsThenExhausted()
        {
            GrownCreature();
            StartAdventure(Locations.ModeExplore);
            // The three cards have to be dealt, and then given sixty frames to settle, before one
            // is tapped.
            _game.Until(() => _game.Game.GameObjects.OfType<CardObject>().Count() == 3, 900);
            _game.Frames(60);
            _game.Tap(_game.Find<CardObject>());
            _game.TapOutsideUntil(() => _game.Game.CurrentGameModeHandler is ModeTellera);
            // The empty bag now holds just the picked card's loot.
            Assert.Single(_game.On(() => DataManager.User.GetItemInventory()));
            _game.DismissPopups();

            StartAdventure(Locations.ModeExplore);
            // A second exploration only shows the exhausted alert, and the game stays on the home
            // screen.
            _game.Until(() => _game.Game.GameObjects.OfType<AlertBoxSingleExhausted>().Any());
            Assert.IsType<ModeTellera>(_game.On(() => _game.Game.CurrentGameModeHandler));
            _game.DismissPopups();
        }
    }
}

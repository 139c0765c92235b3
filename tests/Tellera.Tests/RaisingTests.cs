/*
 * Exercises raising the creature: petting, hitting, feeding from the menu and from the bag,
 * cleaning droppings, the speech bubble, gifts, desires, adopting eggs, renaming, the
 * creature-info screen, levelling, hatching, evolving and replacing a dead creature. Most tests
 * begin with HealthyCreatureAtHome, which resets the current creature's stats and clears any
 * desire and droppings, so expected numbers such as fed 2 becoming 5 are measured from a known
 * start. Taps and slides on the creature use CreatureCentre, which finds a point on the creature
 * that no sprite in front of it covers. Names are entered by replacing Console input with a
 * StringReader before the confirm button is tapped.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Tellera.GameFramework.SpriteObjects;
using Tellera.GameFramework.FrameworkManagers;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Emotions;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Tellera.TelleraCore.TelleraObjects.UI.Menus;
using Xunit;

namespace Tellera.Tests
{
    /// <summary>
    /// Raising the creature on the home screen.
    /// </summary>
    [Collection("Game")]
    public class RaisingTests
    {
        /// <summary>
        /// The running game, shared by every test in the "Game" collection.
        /// </summary>
        private readonly GameFixture _game;

        public RaisingTests(GameFixture game)
        {
            _game = game;
        }

        /// <summary>
        /// Reads DataManager.Creature on each access, so after an adoption or replacement it
        /// returns the new creature, not one captured earlier.
        /// </summary>
        private CreatureObject Creature
        {
            get { return _game.On(() => DataManager.Creature); }
        }

        /// <summary>
        /// A point on the creature that nothing drawn in front of it (flies, a bubble) covers,
        /// as the home screen counts those as taps on the interface.
        /// </summary>
        private Vector2 CreatureCentre()
        {
            // Sprites with a lower LayerDepth than the creature count as in front of it. Candidate
            // points are tried row by row from the box centre downward, 10 px apart, and within a
            // row nearest the vertical centre line first. For a 200 × 100 box, dy runs 0 to 4 (0
            // to 40 px down) and dx runs -10 to 9, sorted 0, -1, 1, -2, 2 and so on, because
            // OrderBy is stable.
            return _game.On(() =>
            {
                var creature = DataManager.Creature;
                var box = creature.BoundingBox;
                var inFront = _game.Game.GameObjects.OfType<SpriteObject>().Where(sprite => sprite != creature && sprite.LayerDepth < creature.LayerDepth).ToList();
                var points = from dy in Enumerable.Range(0, box.Height / 20)
                             from dx in Enumerable.Range(-box.Width / 20, box.Width / 10).OrderBy(System.Math.Abs)
                             select box.Center.ToVector2() + new Vector2(dx * 10, dy * 10);
                // If every candidate point is covered, the box centre is returned anyway.
                return points.FirstOrDefault(point => !inFront.Any(sprite => sprite.IsPointInObject(point)), box.Center.ToVector2());
            });
        }

        /// <summary>
        /// A healthy, grown creature with no pending needs, on a fresh home screen.
        /// </summary>
        private CreatureObject HealthyCreatureAtHome()
        {
            // Sets the current creature to level 12's XP, full health, Fed 6, Attention 5,
            // Sickness 0 and no gift, clears any desire and the droppings, then goes home so the
            // screen is rebuilt from that state.
            _game.On(() =>
            {
                var creature = DataManager.Creature;
                creature.Xp = StatManager.LevelToXp(12);
                creature.FullyHeal();
                creature.Fed.UpdateStat(6);
                creature.Attention.UpdateStat(5);
                creature.Sickness.UpdateStat(0);
                creature.HasGift = false;
                DesireManager.ClearDesire();
                PoopManager.PoopList.Clear();
            });
            _game.GoHome();
            return Creature;
        }

        /// <summary>
        /// Opens the submenu whose button is at this index of MenuTellera's dictionary keys. It
        /// taps only when that button is not already focused, so a menu already open is left as it
        /// is. Index 2 is the menu holding the FeedButton in the tests below.
        /// </summary>
        private void OpenMenu(int index)
        {
            var menu = _game.Find<MenuTellera>();
            var button = _game.On(() => menu.SubMenuDictionary.Keys.ElementAt(index));
            if (!_game.On(() => button.Focus))
                _game.Tap(button);
            _game.Frames(20);
        }

        [Fact]
        public void PettingRaisesAttentionAndXpUntilAttentionIsFull()
        {
            var creature = HealthyCreatureAtHome();
            var attention = _game.On(() => creature.Attention.GetValue());
            var xp = _game.On(() => creature.Xp);
            var centre = CreatureCentre();

            // An 80-px horizontal stroke across the creature is the petting gesture.
            _game.Slide(centre - new Vector2(40, 0), centre + new Vector2(40, 0), 30);

            // One stroke raises attention by exactly 1 and gives some XP.
            Assert.Equal(attention + 1, _game.On(() => creature.Attention.GetValue()));
            Assert.True(_game.On(() => creature.Xp) > xp);

            // With attention already at its maximum, another stroke must leave it there.
            _game.On(() => creature.Attention.UpdateStat(creature.Attention.MaxStatValue));
            _game.Slide(centre - new Vector2(40, 0), centre + new Vector2(40, 0), 30);
            Assert.Equal(_game.On(() => creature.Attention.MaxStatValue), _game.On(() => creature.Attention.GetValue()));
        }

        [Fact]
        public void HittingCostsATenthOfHpAndRaisesDiscipline()
        {
            var creature = HealthyCreatureAtHome();
            // Affection 10 gives a known starting value, so the drop to 9 caused by the hit can be
            // checked.
            _game.On(() => creature.Affection.UpdateStat(10));
            var hp = _game.On(() => creature.Hp.GetValue());
            var maxHp = _game.On(() => creature.Hp.MaxStatValue);
            var discipline = _game.On(() => creature.Discipline.GetValue());

            _game.Tap(CreatureCentre());
            _game.Frames(10);

            // The HP lost must be between max(1, maxHp/10) and one more, using integer division.
            // With maxHp 45 that is 4 or 5; with maxHp 5 it is 1 or 2.
            Assert.InRange(hp - _game.On(() => creature.Hp.GetValue()), System.Math.Max(1, maxHp / 10), System.Math.Max(1, maxHp / 10) + 1);
            Assert.Equal(discipline + 5, _game.On(() => creature.Discipline.GetValue()));
            Assert.Equal(9, _game.On(() => creature.Affection.GetValue()));
        }

        [Fact]
        public void FeedingFromTheFeedButtonUsesUpTheChosenFood()
        {
            var creature = HealthyCreatureAtHome();
            _game.On(() =>
            {
                creature.Fed.UpdateStat(2);
                // No food is chosen for the button, and food001 is added to the bag. The test
                // expects the button to feed that food, taking Fed from 2 to 5 and using up one
                // unit.
                DataManager.FeedButtonItem = null;
                DataManager.User.AddItemToInventory(GameFileAccess.GetFood(_game.Game, "food001"), 2);
            });
            _game.GoHome();
            // Sums every stack of food001, since the bag may hold it in more than one entry.
            int Held() => _game.On(() => DataManager.User.GetItemInventory().Where(i => i.Key == "food001").Sum(i => i.Amount));
            var held = Held();

            OpenMenu(2);
            _game.Tap(_game.Find<FeedButton>());
            _game.Frames(10);

            Assert.Equal(5, _game.On(() => creature.Fed.GetValue()));
            Assert.Equal(held - 1, Held());
        }

        [Fact]
        public void FeedingWithNoFoodChosenPointsToTheShopAndAFullCreatureRefuses()
        {
            var creature = HealthyCreatureAtHome();
            _game.On(() =>
            {
                DataManager.FeedButtonItem = null;
                // ToList copies the food entries first, so the inventory is not changed while it
                // is being enumerated.
                foreach (var food in DataManager.User.GetItemInventory().Where(i => i.ItemType == Item.ItemTypes.Food).ToList())
                    DataManager.User.RemoveItemFromInventory(food, food.Amount);
            });
            OpenMenu(2);
            _game.Tap(_game.Find<FeedButton>());
            // With no food at all, the game shows a "No Food!" box, and confirming it is expected
            // to open the shop.
            _game.Until(() => DataManager.Creature != null && _game.Game.GameObjects.OfType<AlertBoxNavigation>().Any(box => box.Title == "No Food!"));
            _game.TapButton("ButtonIconCheck");
            _game.Until(() => _game.Game.CurrentGameModeHandler is Tellera.TelleraCore.TelleraModes.ModeShop);

            var food = _game.On(() => GameFileAccess.GetFood(_game.Game, "food001"));
            // A creature whose Fed is at its maximum must refuse the food, so the one unit added
            // here is still in the bag afterward.
            _game.On(() =>
            {
                creature.Fed.UpdateStat(creature.Fed.MaxStatValue);
                DataManager.User.AddItemToInventory(food, 1);
                creature.TryToFeed(food);
            });
            Assert.Equal(1, _game.On(() => DataManager.User.GetItemInventory().Where(i => i.Key == "food001").Sum(i => i.Amount)));
        }

        [Fact]
        public void CleaningPoopRaisesHygieneAndLaterDroppingsStillShow()
        {
            var creature = HealthyCreatureAtHome();
            // Adds one dropping and waits for it to appear before tapping it.
            _game.On(() => PoopManager.AddPoop(_game.Game, creature, 1));
            _game.Until(() => _game.Game.GameObjects.OfType<PoopObject>().Any());
            var hygiene = _game.On(() => creature.Hygine.GetValue());

            _game.Tap(_game.Find<PoopObject>());
            _game.Frames(10);
            // Cleaning one dropping raises hygiene by 2.
            Assert.Equal(hygiene + 2, _game.On(() => creature.Hygine.GetValue()));

            _game.On(() => PoopManager.AddPoop(_game.Game, creature, 1));
            // Filtering on PoopList membership skips any PoopObject from the earlier clean that is
            // no longer in the list, so the tap lands on the new dropping.
            _game.Until(() => _game.Game.GameObjects.OfType<PoopObject>().Any(p => PoopManager.PoopList.Contains(p)));
            _game.Tap(_game.Find<PoopObject>(p => PoopManager.PoopList.Contains(p)));
            _game.Frames(10);
            Assert.Empty(_game.On(() => PoopManager.PoopList.ToList()));
        }

        [Fact]
        public void TheSpeechBubbleTellsTheNeedAndTheSicknessBySeverity()
        {
            var creature = HealthyCreatureAtHome();
            // Sickness 80 is expected to show the Sick3 bubble, whose box reads "Filled with
            // disease". Sickness is set back to 0 at the end for later tests.
            _game.On(() => creature.Sickness.UpdateStat(80));
            _game.Until(() => _game.Game.GameObjects.OfType<CreatureSpeechBubble>().Any());
            _game.Frames(60);
            var icon = _game.On(() => _game.Game.Textures["Sick3"]);
            _game.TapButton("Sick3");
            _game.Until(() => _game.Game.GameObjects.OfType<AlertBox>().Any(box => box.Description == "Filled with disease"));
            _game.DismissPopups();
            _game.On(() => creature.Sickness.UpdateStat(0));
        }
    
        [Fact]
        public void OpeningTheMysteryGiftPutsAnItemInTheBag()
        {
            var creature = HealthyCreatureAtHome();
            // Counts units across the whole bag, so the gift must add exactly one unit of any
            // item.
            int Held() => _game.On(() => DataManager.User.GetItemInventory().Sum(i => i.Amount));
            var held = Held();
            _game.On(() => creature.HasGift = true);
            _game.TapButton("Gift");
            _game.Until(() => _game.Game.GameObjects.OfType<AlertBox>().Any());
            Assert.False(_game.On(() => creature.HasGift));
            Assert.Equal(held + 1, Held());
            _game.DismissPopups();
        }

        [Fact]
        public void FeedingTheDesiredFoodFulfilsTheDesire()
        {
            var creature = HealthyCreatureAtHome();
            // A desire for food002 is shown by the exclamation-point button, whose box names the
            // food.
            _game.On(() => DesireManager.AddDesireBasedOnKey(_game.Game, "food002"));
            _game.TapButton("ExclamationPoint");
            _game.Until(() => _game.Game.GameObjects.OfType<AlertBox>().Any(box => box.Description == "Wants Grumpflesh"));
            _game.DismissPopups();
            var xp = _game.On(() => creature.Xp);

            _game.On(() =>
            {
                creature.Fed.UpdateStat(2);
                var food = GameFileAccess.GetFood(_game.Game, "food002");
                DataManager.User.AddItemToInventory(food, 1);
                // Choosing the desired food for the feed button makes the next feed fulfil the
                // desire and raise XP.
                DataManager.FeedButtonItem = food;
            });
            OpenMenu(2);
            _game.Tap(_game.Find<FeedButton>());
            _game.Frames(5);

            Assert.False(_game.On(() => DesireManager.HasDesire));
            Assert.True(_game.On(() => creature.Xp) > xp);
        }

        [Fact]
        public void AdoptingAnEggAsksFirstThenHatchesAndNamesTheNewCreature()
        {
            // Keeps the current creature so the wait below can tell when it has been replaced.
            var old = HealthyCreatureAtHome();
            _game.On(() => DataManager.User.AddItemToInventory(Tellera.TelleraCore.TelleraGenerators.EggGenerator.GenerateEgg(_game.Game, "grump002"), 1));
            _game.On(() => NavigationManager.Navigate(_game.Game, NavigationManager.NavigationLocations.ModeBag));
            _game.Until(() => _game.Game.GameObjects.OfType<ItemEgg>().Any(e => e.CreatureKey == "grump002"));
            _game.Frames(30);
            _game.Tap(_game.Find<ItemEgg>(e => e.CreatureKey == "grump002"));
            _game.TapButton("Adopt");
            // The confirmation is matched either by the title "Murder <name>?" or by any
            // description containing "Murder".
            _game.Until(() => _game.Game.GameObjects.OfType<AlertBox>().Any(box => box.Title == "Murder " + old.Name + "?" || (box.Description ?? "").Contains("Murder")));
            _game.TapButton("ButtonIconCheck");
            _game.Until(() => DataManager.Creature != old && _game.Game.CurrentGameModeHandler is Tellera.TelleraCore.TelleraModes.ModeTellera);
            // The adopted creature is the egg's species, still an egg.
            Assert.Equal("grump002", Creature.Key);
            Assert.True(_game.On(() => Creature.IsEgg));

            // "Rex" is queued as Console input before the naming box appears, and the box is given
            // a longer limit of 300 to show up.
            System.Console.SetIn(new System.IO.StringReader("Rex\n"));
            _game.Until(() => _game.Game.GameObjects.OfType<AlertBoxName>().Any(), 300);
            _game.Frames(30);
            _game.TapButton("ButtonIconCheck");
            _game.Until(() => DataManager.Creature.Name == "Rex");
            _game.DismissPopups();
        }

        [Fact]
        public void RenamingFromCreatureInfoKeepsTheNameWhenTheEntryIsCancelled()
        {
            var creature = HealthyCreatureAtHome();
            // First pass enters "Bob". Second pass gives empty input, which counts as cancelling,
            // and the name must stay "Bob".
            foreach (var input in new[] { "Bob\n", "" })
            {
                _game.On(() => NavigationManager.Navigate(_game.Game, NavigationManager.NavigationLocations.ModeCreatureInfo));
                _game.Frames(30);
                // Matches only a plain ClickableObject, not a subclass, drawn with the
                // CreatureIconDecorator texture.
                _game.Tap(_game.Find<ClickableObject>(c => c.GetType() == typeof(ClickableObject) && c.SpriteTexture == _game.Game.Textures["CreatureIconDecorator"]));
                _game.TapButton("Rename");
                _game.Until(() => _game.Game.GameObjects.OfType<AlertBoxName>().Any());
                _game.Frames(30);
                System.Console.SetIn(new System.IO.StringReader(input));
                _game.TapButton("ButtonIconCheck");
                _game.Until(() => !_game.Game.GameObjects.OfType<AlertBoxName>().Any());
                Assert.Equal("Bob", _game.On(() => creature.Name));
                _game.DismissPopups();
            }
        }

        [Fact]
        public void CreatureInfoShowsLevelSpeciesBarsAndAbilitySlots()
        {
            var creature = HealthyCreatureAtHome();
            _game.On(() => NavigationManager.Navigate(_game.Game, NavigationManager.NavigationLocations.ModeCreatureInfo));
            _game.Frames(30);
            var texts = _game.On(() => _game.Game.GameObjects.OfType<TextObject>().Select(t => t.Text).ToList());
            Assert.Contains(_game.On(() => creature.Name), texts);
            // The level line reads "lvl", the level and the species, separated by single spaces.
            Assert.Contains(_game.On(() => $"lvl {creature.Level} {creature.Species}"), texts);
            // Three ability slots and at least two stat bars are expected.
            Assert.Equal(3, _game.On(() => _game.Game.GameObjects.OfType<AbilityButton>().Count()));
            Assert.True(_game.On(() => _game.Game.GameObjects.OfType<Tellera.TelleraCore.TelleraObjects.UI.StatBars.StatBar>().Count()) >= 2);
        }

        [Fact]
        public void LevellingUpRaisesStatsHealsAndLearnsAndEquipsNewAbilities()
        {
            HealthyCreatureAtHome();
            // A level-2 grump001 with 1 HP, so the full heal on levelling up can be seen.
            var creature = _game.UseCreature("grump001", 2);
            _game.On(() => creature.Hp.UpdateStat(1));
            var str = _game.On(() => creature.Str.GetValue());
            // Adds exactly the XP missing to reach level 3's threshold.
            _game.On(() => creature.AddXp(StatManager.LevelToXp(3) - creature.Xp));
            Assert.Equal(3, _game.On(() => creature.Level));
            Assert.True(_game.On(() => creature.Str.GetValue()) > str);
            Assert.Equal(_game.On(() => creature.Hp.MaxStatValue), _game.On(() => creature.Hp.GetValue()));
            // Terrify must be both learned and put into an equipped slot.
            Assert.Contains("Terrify", _game.On(() => creature.GetAbilityKeyList()));
            Assert.Contains("Terrify", _game.On(() => creature.GetEquippedAbilities().Values.ToList()));
            _game.GoHome();
        }

        [Fact]
        public void TheEggHatchesWithItsAnimationAfterLevelOne()
        {
            HealthyCreatureAtHome();
            _game.UseCreature("grump003", 1);
            _game.GoHome();
            // Takes the level-1 egg to level 2; the level-up animation flag stays false until the
            // evolve screen runs.
            _game.On(() => DataManager.Creature.AddXp(StatManager.LevelToXp(2) - DataManager.Creature.Xp));
            Assert.False(_game.On(() => DataManager.ShownLvlUpAnimation));
            _game.TapOutsideUntil(() => _game.Game.CurrentGameModeHandler is Tellera.TelleraCore.TelleraModes.ModeCreatureEvolve);
            // Hatching can take a while, so the wait allows 900 for a "Hatched!" box in either its
            // title or its description.
            _game.Until(() => _game.Game.GameObjects.OfType<UiBox>().Any(box => box.Title == "Hatched!" || box.Description == "Hatched!"), 900);
            Assert.True(_game.On(() => DataManager.ShownLvlUpAnimation));
            _game.TapOutsideUntil(() => _game.Game.CurrentGameModeHandler is Tellera.TelleraCore.TelleraModes.ModeTellera);
            // Only the last path segment of the texture name is compared.
            Assert.Equal("foetusfrontidle", _game.On(() => DataManager.Creature.SpriteTexture.Name.Split('/').Last()));
            _game.DismissPopups();
        }
    
        [Fact]
        public void ADeadCreatureIsReplacedFromAnEggThePlayerIsGiven()
        {
            HealthyCreatureAtHome();
            _game.On(() =>
            {
                // An empty bag and 0 HP make the creature dead, so any egg that then appears is
                // the one the game gives.
                DataManager.User.SetItemInventory(new System.Collections.Generic.List<Item>());
                DataManager.Creature.Hp.UpdateStat(0);
            });
            _game.GoHome();
            _game.Until(() => DataManager.User.GetItemInventory().Any(i => i.ItemType == Item.ItemTypes.Egg));
            var dead = Creature;

            _game.DismissPopups();
            // Taps the dead creature up to ten times until the "Murdered" box appears; confirming
            // it is expected to open the bag.
            for (var i = 0; i < 10 && !_game.On(() => _game.Game.GameObjects.OfType<AlertBoxNavigation>().Any(b => b.Title == "Murdered")); i++)
            {
                _game.Tap(CreatureCentre());
                _game.Frames(30);
            }
            _game.Frames(30);
            _game.TapButton("ButtonIconCheck");
            _game.Until(() => _game.Game.CurrentGameModeHandler is Tellera.TelleraCore.TelleraModes.ModeBag);
            _game.Until(() => _game.Game.GameObjects.OfType<ItemEgg>().Any());
            _game.Frames(30);
            _game.Tap(_game.Find<ItemEgg>());
            _game.TapButton("Adopt");
            _game.Until(() => DataManager.Creature != dead);
            Assert.False(_game.On(() => DataManager.Creature.IsDead));
            _game.GoHome();
        }

        [Fact]
        public void FeedingFromTheBagUsesTheFoodAndGoesHome()
        {
            var creature = HealthyCreatureAtHome();
            _game.On(() =>
            {
                creature.Fed.UpdateStat(2);
                // The bag holds only one food001, so after using it the bag must be empty.
                DataManager.User.SetItemInventory(new System.Collections.Generic.List<Item>());
                DataManager.User.AddItemToInventory(GameFileAccess.GetFood(_game.Game, "food001"), 1);
            });
            _game.TapItemOn(NavigationManager.NavigationLocations.ModeBag, item => item.Key == "food001");
            _game.TapButton("Use");
            _game.Until(() => _game.Game.CurrentGameModeHandler is Tellera.TelleraCore.TelleraModes.ModeTellera);
            // Fed goes from 2 to 5, the same as feeding from the menu.
            Assert.Equal(5, _game.On(() => creature.Fed.GetValue()));
            Assert.Empty(_game.On(() => DataManager.User.GetItemInventory()));
            _game.DismissPopups();
        }

        [Fact]
        public void TheFoetusBurstsIntoItsGrownArtAfterLevelNine()
        {
            HealthyCreatureAtHome();
            // A level-9 grump002 taken to level 10 is expected to show "Exploded!" and then use
            // its grown front-idle texture.
            _game.UseCreature("grump002", 9);
            _game.GoHome();
            _game.On(() => DataManager.Creature.AddXp(StatManager.LevelToXp(10) - DataManager.Creature.Xp));
            _game.TapOutsideUntil(() => _game.Game.CurrentGameModeHandler is Tellera.TelleraCore.TelleraModes.ModeCreatureEvolve);
            _game.Until(() => _game.Game.GameObjects.OfType<UiBox>().Any(box => box.Title == "Exploded!"), 900);
            _game.TapOutsideUntil(() => _game.Game.CurrentGameModeHandler is Tellera.TelleraCore.TelleraModes.ModeTellera);
            Assert.Equal("grump002frontidle", _game.On(() => DataManager.Creature.SpriteTexture.Name.Split('/').Last()));
            _game.DismissPopups();
        }
    }
}

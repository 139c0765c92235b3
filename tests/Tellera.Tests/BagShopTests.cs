/*
 * UI-driven tests of the bag, crafting and the shop, run against the one game that GameFixture
 * shares across the "Game" collection. Each test sets state directly on the game thread through
 * On, drives the screens with real taps and Until waits, and reads results back from DataManager
 * and the managers. Creature and Give reset the creature, bag and crafting state first, and most
 * tests end with GoHome so the next one starts from the home screen.
 */
using System.Collections.Generic;
using System.Linq;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraModes;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Tellera.TelleraCore.TelleraObjects.User;
using Xunit;
using Locations = Tellera.TelleraCore.TelleraManagers.NavigationManager.NavigationLocations;

namespace Tellera.Tests
{
    /// <summary>
    /// The bag, crafting and the shop.
    /// </summary>
    [Collection("Game")]
    public class BagShopTests
    {
        private readonly GameFixture _game;

        public BagShopTests(GameFixture game)
        {
            _game = game;
        }

        /// <summary>
        /// Returns home first so notifications and menus left by an earlier test are cleared, then
        /// installs a level 12 grump004 with full health as the player's creature.
        /// </summary>
        private CreatureObject Creature()
        {
            _game.GoHome();
            return _game.UseCreature("grump004", 12);
        }

        /// <summary>
        /// Empties the bag and all crafting state in one game-thread action before adding, so
        /// leftovers from earlier tests cannot merge into the new stacks; each item is added with
        /// its own Amount, and a call with no items just empties everything.
        /// </summary>
        private void Give(params Item[] items)
        {
            _game.On(() =>
            {
                DataManager.User.SetItemInventory(new List<Item>());
                CraftingManager.ClearStoredItems();
                CraftingManager.CraftingPool.Clear();
                foreach (var item in items)
                    DataManager.User.AddItemToInventory(item, item.Amount);
            });
        }

        /// <summary>
        /// Looks the key up as an item first and as a food second, so food keys resolve too; a key
        /// found in neither leaves item null, and setting Amount then throws on the game thread.
        /// </summary>
        private Item Item(string key, int amount = 1)
        {
            return _game.On(() =>
            {
                var item = GameFileAccess.GetItem(_game.Game, key) ?? GameFileAccess.GetFood(_game.Game, key);
                item.Amount = amount;
                return item;
            });
        }

        /// <summary>
        /// Sums Amount over every stack with the key, so an item split over several bag slots
        /// counts as one total, and a key not held gives 0.
        /// </summary>
        private int Held(string key)
        {
            return _game.On(() => DataManager.User.GetItemInventory().Where(i => i.Key == key).Sum(i => i.Amount));
        }

        [Fact]
        public void ATonicFromTheBagHeals()
        {
            var creature = Creature();
            // Hp is updated with 1 first so that the wait for Hp above 1 below is what shows the
            // tonic healed.
            _game.On(() => creature.Hp.UpdateStat(1));
            Give(_game.On(() => TonicGenerator.GenerateHpTonic(_game.Game, Tellera.TelleraCore.TelleraObjects.Items.Item.ItemRarity.Rare)));
            _game.TapItemOn(Locations.ModeBag, item => item.ItemType == Tellera.TelleraCore.TelleraObjects.Items.Item.ItemTypes.Tonic);
            _game.TapButton("Use");
            _game.Until(() => creature.Hp.GetValue() > 1);
            // The bag held only the one tonic, so an empty bag shows that using it consumed it.
            Assert.Empty(_game.On(() => DataManager.User.GetItemInventory()));
            _game.GoHome();

            // An Hp tonic saved and read back still cures a sick creature.
            _game.On(() => creature.Sickness.UpdateStat(40));
            Give(_game.On(() =>
            {
                var saved = new System.Text.StringBuilder();
                // The using block flushes and closes the writer before saved is read; the item
                // sits inside an inventory element because ReadSavedInventory reads that element
                // as a list, and Single expects exactly one entry.
                using (var writer = System.Xml.XmlWriter.Create(saved))
                {
                    writer.WriteStartElement("inventory");
                    WriteToXml.WriteItemToXml(writer, TonicGenerator.GenerateHpTonic(_game.Game, Tellera.TelleraCore.TelleraObjects.Items.Item.ItemRarity.Common));
                    writer.WriteEndElement();
                }
                return ReadFromXml.ReadSavedInventory(_game.Game, System.Xml.Linq.XElement.Parse(saved.ToString())).Single();
            }));
            _game.TapItemOn(Locations.ModeBag, item => item.ItemType == Tellera.TelleraCore.TelleraObjects.Items.Item.ItemTypes.Tonic);
            _game.TapButton("Use");
            // Sickness was updated with 40 above, so reaching 0 shows the tonic that went through
            // XML still cures.
            _game.Until(() => creature.Sickness.GetValue() == 0);
            _game.GoHome();
        }

        [Fact]
        public void SellingChosenAmountRaisesGoldByThePriceAndShrinksTheStack()
        {
            Creature();
            Give(Item("Rock", 3));
            var gold = _game.On(() => DataManager.User.Gold);
            // Sale price per rock is GoldValue scaled by the badge gold factor and rounded to an
            // int: a GoldValue of 10 with a factor of 1.15 gives 11.5, which Math.Round's default
            // to-even rounding makes 12.
            var price = _game.On(() => (int)System.Math.Round(GameFileAccess.GetItem(_game.Game, "Rock").GoldValue * UserBadgeData.GoldAlteration));
            _game.TapItemOn(Locations.ModeBag, item => item.Key == "Rock");
            _game.TapButton("Sell");
            _game.Until(() => _game.Game.GameObjects.OfType<Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxSetAmount.AlertBoxSetAmountSell>().Any());
            // Two pluses and one minus leave the amount the assertions expect, two rocks, so gold
            // rises by 2 × price and 3 − 2 = 1 rock stays in the bag.
            _game.TapButton("ButtonIconPlus");
            _game.TapButton("ButtonIconPlus");
            _game.TapButton("ButtonIconMinus");
            _game.TapButton("Sell");
            _game.Until(() => DataManager.User.Gold > gold);
            Assert.Equal(gold + 2 * price, _game.On(() => DataManager.User.Gold));
            Assert.Equal(1, Held("Rock"));
            _game.GoHome();
        }

        [Fact]
        public void ARecipeIsLearntFromTheBagOnlyOnce()
        {
            Creature();
            var recipe = _game.On(() => RecipeGenerator.GenerateRecipe(_game.Game, GameFileAccess.GetRecipe(_game.Game, "food004")));
            Give(recipe);
            // Forgetting food004 first makes the KnowsRecipe wait below depend on this Learn tap.
            _game.On(() => DataManager.User.KnownRecipes.Remove("food004"));
            _game.TapItemOn(Locations.ModeBag, item => item.ItemType == Tellera.TelleraCore.TelleraObjects.Items.Item.ItemTypes.Recipe);
            _game.TapButton("Learn");
            _game.Until(() => DataManager.User.KnowsRecipe("food004"));
            // Closes whatever pop-up learning left paused, so the next taps reach the bag.
            _game.DismissPopups();

            Give(recipe);
            _game.TapItemOn(Locations.ModeBag, item => item.ItemType == Tellera.TelleraCore.TelleraObjects.Items.Item.ItemTypes.Recipe);
            // Waits for the item's box, then gives its buttons 60 frames to appear, so a missing
            // Learn button is not just one not yet drawn.
            _game.Until(() => _game.Game.GameObjects.OfType<UiBox>().Any());
            _game.Frames(60);
            Assert.DoesNotContain("Learn", _game.On(() => _game.Game.GameObjects.OfType<ButtonObject>().Select(b => b.Text).ToList()));
            _game.GoHome();
        }

        [Fact]
        public void CraftingFromTheProfileFillsTheSlotsFromTheBagAndMakesTheRecipesItem()
        {
            Creature();
            // Five of each material, so the count held at the end shows how many each craft took.
            Give(Item("RustyNails", 5), Item("Snail", 5), Item("Rock", 5));
            _game.On(() => NavigationManager.Navigate(_game.Game, Locations.ModeUserInfo));
            _game.Frames(30);
            _game.TapButton("IconCrafting");
            // Each pass fills one empty slot: tap the first slot with no item, pick the bag item
            // with this key from the list that opens, then confirm with Craft.
            foreach (var key in new[] { "RustyNails", "Snail", "Rock" })
            {
                _game.Until(() => _game.Game.GameObjects.OfType<CraftingButton>().Count(b => b.AssociatedItem == null) > 0);
                _game.Frames(30);
                _game.Tap(_game.Find<CraftingButton>(b => b.AssociatedItem == null));
                _game.Until(() => _game.Game.GameObjects.OfType<Item>().Any(i => i.Key == key));
                _game.Frames(30);
                _game.Tap(_game.Find<Item>(i => i.Key == key));
                _game.TapButton("Craft");
            }
            _game.Until(() => _game.Game.GameObjects.OfType<CraftingButton>().Count(b => b.AssociatedItem != null) == 3);
            _game.Frames(30);
            // The tap counts 4, 3 and 3 are the same per-ingredient amounts the recipe library
            // test gives for food004, ten taps in all; afterwards each material is expected to
            // drop from 5 to 4.
            foreach (var (key, taps) in new[] { ("RustyNails", 4), ("Snail", 3), ("Rock", 3) })
                for (var i = 0; i < taps; i++)
                {
                    _game.Tap(_game.Find<CraftingButton>(b => b.AssociatedItem != null && b.AssociatedItem.Key == key));
                    _game.Frames(2);
                }
            _game.Until(() => DataManager.User.GetItemInventory().Any(i => i.Key == "food004"));
            Assert.Equal(new[] { 4, 4, 4 }, new[] { Held("RustyNails"), Held("Snail"), Held("Rock") });
            _game.GoHome();
        }

        [Fact]
        public void CraftingRulesGiveJunkWithoutARecipeRefuseAFullBagAndClearEmptiesTheSlots()
        {
            Creature();
            // Ten rocks match no recipe, so adding the same stack to the crafting pool ten times,
            // straight through CraftingManager with no screen, is expected to turn one rock into
            // the junk item item000, leaving 9.
            Give(Item("Rock", 10));
            _game.On(() =>
            {
                var rock = DataManager.User.GetItemInventory().First();
                for (var i = 0; i < 10; i++)
                    CraftingManager.AddToCraftingPool(_game.Game, CraftingManager.CraftingContext.UserInfo, rock);
            });
            Assert.Equal(1, Held("item000"));
            Assert.Equal(9, Held("Rock"));

            _game.On(() =>
            {
                // A bag of 27 separate snails is what these tests treat as full; replacing the
                // inventory also drops the item000 made above, so the 0 below counts only new
                // junk.
                DataManager.User.SetItemInventory(Enumerable.Range(0, 27).Select(i => GameFileAccess.GetItem(_game.Game, "Snail")).ToList());
                var snail = DataManager.User.GetItemInventory().First();
                for (var i = 0; i < 10; i++)
                    CraftingManager.AddToCraftingPool(_game.Game, CraftingManager.CraftingContext.UserInfo, snail);
            });
            Assert.Equal(27, Held("Snail"));
            Assert.Equal(0, Held("item000"));

            _game.GoHome();
            // The Item helper calls On inside this On, which works because On runs the function
            // directly when already on the game thread.
            _game.On(() => CraftingManager.SetStoredItems(new List<Item> { Item("Rock"), Item("Snail"), Item("Mucus") }));
            _game.On(() => NavigationManager.Navigate(_game.Game, Locations.ModeUserInfo));
            _game.Frames(30);
            _game.TapButton("IconCrafting");
            _game.TapButton("Clear");
            _game.Until(() => CraftingManager.StoredCraftingItems.All(i => i == null));
            _game.GoHome();
        }

        [Fact]
        public void TheRecipeLibrarySelectsAKnownRecipesIngredientsIntoTheCraftingMenu()
        {
            Creature();
            Give(Item("RustyNails", 4), Item("Snail", 3), Item("Rock", 3));
            _game.On(() => DataManager.User.AddToRecipeList("food004"));
            _game.On(() => NavigationManager.Navigate(_game.Game, Locations.ModeUserInfo));
            _game.Frames(30);
            _game.TapButton("IconCrafting");
            _game.TapButton("Recipes");
            // Recipes opens a separate library screen; the food004 row is tapped once drawn, and
            // Select returns to the profile with the three slots filled.
            _game.Until(() => _game.Game.CurrentGameModeHandler is ModeUserLibrary);
            _game.Until(() => _game.Game.GameObjects.OfType<ItemButtonBar>().Any(b => b.AssociatedItem.Key == "food004"));
            _game.Frames(60);
            _game.Tap(_game.Find<ItemButtonBar>(b => b.AssociatedItem.Key == "food004"));
            _game.TapButton("Select");
            _game.Until(() => _game.Game.CurrentGameModeHandler is ModeUserInfo && _game.Game.GameObjects.OfType<CraftingButton>().Count(b => b.AssociatedItem != null) == 3);
            // The stored items are expected in the recipe's ingredient order: RustyNails, Snail,
            // Rock.
            Assert.Equal(new[] { "RustyNails", "Snail", "Rock" }, _game.On(() => CraftingManager.StoredCraftingItems.Select(i => i.Key).ToList()));
            _game.GoHome();
        }

        [Fact]
        public void CraftingStartsFromAMaterialInTheBag()
        {
            Creature();
            Give(Item("Snail", 2));
            // Craft on a bag item opens the three-slot crafting menu; tapping the first slot found
            // is then expected to place the snail in one of them.
            _game.TapItemOn(Locations.ModeBag, item => item.Key == "Snail");
            _game.TapButton("Craft");
            _game.Until(() => _game.Game.GameObjects.OfType<CraftingButton>().Count() == 3);
            _game.Frames(30);
            _game.Tap(_game.Find<CraftingButton>());
            _game.Until(() => _game.Game.GameObjects.OfType<CraftingButton>().Any(b => b.AssociatedItem != null && b.AssociatedItem.Key == "Snail"));
            _game.GoHome();
        }

        [Fact]
        public void TheShopRestocksAndBuyingCostsGoldUnlessGoldIsShortOrTheBagFull()
        {
            Creature();
            // Give with no items empties the bag, so the first purchase is the only stack of its
            // key.
            Give();
            _game.On(() =>
            {
                ShopManager.PopulateShopInventory(_game.Game);
                // The shop is left holding only item000 and flagged for refresh, so after
                // entering, a cleared flag and item000's absence both show it restocked.
                ShopManager.Shop.SetItemInventory(new List<Item> { GameFileAccess.GetItem(_game.Game, "item000") });
                ShopManager.RefreshShop = true;
                DataManager.User.SetGold(1000);
            });
            _game.On(() => NavigationManager.Navigate(_game.Game, Locations.ModeShop));
            _game.Frames(5);
            Assert.False(_game.On(() => ShopManager.RefreshShop));
            Assert.DoesNotContain("item000", _game.On(() => ShopManager.Shop.GetItemInventory().Select(i => i.Key).ToList()));
            // Any food row is used, whichever the restock offered, and its key is kept for the
            // later checks.
            _game.Until(() => _game.Game.GameObjects.OfType<ItemButtonBar>().Any(b => b.AssociatedItem.ItemType == Tellera.TelleraCore.TelleraObjects.Items.Item.ItemTypes.Food));
            _game.Frames(60);
            var row = _game.Find<ItemButtonBar>(b => b.AssociatedItem.ItemType == Tellera.TelleraCore.TelleraObjects.Items.Item.ItemTypes.Food);
            var key = _game.On(() => row.AssociatedItem.Key);
            _game.Tap(row);
            _game.TapButton("ButtonIconPlus");
            _game.TapButton("Buy");
            _game.Until(() => DataManager.User.GetItemInventory().Any(i => i.Key == key));
            Assert.Equal(2, Held(key));
            Assert.True(_game.On(() => DataManager.User.Gold) < 1000);
            _game.DismissPopups();

            // With no gold the purchase must be refused with a Not Enough Gold pop-up, matched on
            // title or description, and the bag keeps its 2.
            _game.On(() => DataManager.User.SetGold(0));
            _game.Tap(row);
            _game.TapButton("Buy");
            _game.Until(() => _game.Game.GameObjects.OfType<UiBox>().Any(b => b.Title == "Not Enough Gold!" || b.Description == "Not Enough Gold!"));
            Assert.Equal(2, Held(key));
            _game.DismissPopups();

            _game.On(() =>
            {
                DataManager.User.SetGold(1000);
                // Twenty-seven stacks each at MaxItemStack fill every slot so none can take more,
                // which should give Bag Full and leave the 1000 gold untouched.
                DataManager.User.SetItemInventory(Enumerable.Range(0, 27).Select(i =>
                {
                    var snail = GameFileAccess.GetItem(_game.Game, "Snail");
                    snail.Amount = snail.MaxItemStack;
                    return snail;
                }).ToList());
            });
            _game.Tap(row);
            _game.TapButton("Buy");
            _game.Until(() => _game.Game.GameObjects.OfType<UiBox>().Any(b => b.Title == "Bag Full!" || b.Description == "Bag Full!"));
            Assert.Equal(1000, _game.On(() => DataManager.User.Gold));
            _game.DismissPopups();

            // A full bag still takes what tops up a stack it holds.
            _game.On(() =>
            {
                var inventory = DataManager.User.GetItemInventory();
                // Slot 0 becomes a one-item stack of the product, so Held reaching 2 shows the
                // bought one merged into it instead of needing a new slot.
                inventory[0] = row.AssociatedItem.ShallowCopy();
                inventory[0].Amount = 1;
            });
            _game.Tap(row);
            _game.TapButton("Buy");
            _game.Until(() => Held(key) == 2);
            Assert.True(_game.On(() => DataManager.User.Gold) < 1000);
            _game.GoHome();
        }

        [Fact]
        public void TheGoldTabListsTheStoresProductsAndOnlyARecordedPurchaseIsGranted()
        {
            Creature();
            _game.On(() => DataManager.User.SetGold(0));
            _game.On(() => NavigationManager.Navigate(_game.Game, Locations.ModeShop));
            _game.Frames(30);
            // Tab 3 is the gold tab, expected to list four store products.
            _game.Tap(_game.Find<TabButton>(t => t.TabTag == 3));
            _game.Until(() => _game.Game.GameObjects.OfType<ItemButtonBar>().Count(b => b.AssociatedItem.IsIapProduct) == 4);
            _game.Frames(60);
            _game.Tap(_game.Find<ItemButtonBar>(b => b.AssociatedItem.Key == "100gold"));
            _game.Frames(30);
            Assert.Equal(0, _game.On(() => DataManager.User.Gold));

            // Recording 500gold and delivering an Ok activity result grants 500 from the 0 set at
            // the start, the recorded product rather than the 100gold row tapped.
            Xamarin.InAppBilling.InAppBillingHandler.RecordPurchase("500gold");
            _game.On(() => _game.Activity.PerformActivityResult(0, Android.App.Result.Ok, null));
            Assert.Equal(500, _game.On(() => DataManager.User.Gold));
            _game.GoHome();
        }
    }
}

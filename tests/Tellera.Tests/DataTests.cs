/*
 * Checks that the data files load through the game's own readers and that every navigation
 * location opens its screen. Data checks run inside On so the readers work on the game thread, and
 * the locale test restores the culture in a finally block because the thread and game are shared
 * with the other test classes.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Xunit;
using Locations = Tellera.TelleraCore.TelleraManagers.NavigationManager.NavigationLocations;

namespace Tellera.Tests
{
    /// <summary>
    /// The data files read through the game's own readers, and every screen opened with the
    /// built content.
    /// </summary>
    [Collection("Game")]
    public class DataTests
    {
        private readonly GameFixture _game;

        public DataTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void EveryKeyTheCodeNamesResolvesInTheDataFiles()
        {
            _game.On(() =>
            {
                var game = _game.Game;
                // Each creature key the code uses must resolve to itself, and the count below
                // allows no fifth creature.
                foreach (var key in new[] { "grump001", "grump002", "grump003", "grump004" })
                    Assert.Equal(key, GameFileAccess.GetCreature(game, key).Key);
                Assert.Equal(4, GameFileAccess.GetAllCreatureKeys(game).Count);
                Assert.True(GameFileAccess.GetAbilityGenericAll(game).Count >= 3);
                Assert.All(GameFileAccess.GetAbilityAll(game), ability => Assert.NotNull(ability.GetAbilityIcon()));
                Assert.Equal("item000", GameFileAccess.GetItem(game, "item000").Key);
                Assert.Contains(GameFileAccess.GetItemsAll(game, Item.ItemRarity.Poor), item => item.Key != "item000");
                Assert.Equal(Item.ItemTypes.Food, GameFileAccess.GetFood(game, "food001").ItemType);
                Assert.Equal("Capitalism Badge", GameFileAccess.GetBadge(game, "badge000").Name);
                Assert.Equal(8, GameFileAccess.GetBadgesAll(game).Count);
                // Every recipe has three ingredients whose weights add up to exactly 1.0 as
                // decimals, and every ingredient is a real item with a click sound.
                foreach (var recipe in GameFileAccess.GetRecipeAll(game))
                {
                    Assert.Equal(3, recipe.CraftDictionary.Count);
                    Assert.Equal(1.0m, recipe.CraftDictionary.Values.Sum());
                    Assert.All(recipe.CraftDictionary.Keys, key => Assert.NotNull(GameFileAccess.GetItem(game, key).ClickSound));
                }
            });
        }

        [Fact]
        public void AMissingOrBrokenPartDropsOnlyItselfAndAmountsReadAlikeInEveryLocale()
        {
            _game.On(() =>
            {
                var game = _game.Game;
                // The XElement copy constructor makes a deep copy, so removing deadFrames leaves
                // the shared CreatureXml unchanged for other reads.
                var creature = new XElement(GameFileAccess.CreatureXml.Root.Elements("creature").First());
                creature.Element("deadFrames").Remove();
                Assert.NotNull(ReadFromXml.ReadCreatureFromXml(game, creature));
                Assert.Null(ReadFromXml.ReadComponent(XElement.Parse("<buffComponent/>")));
                // The snail's amount x cannot be parsed, so that item alone is dropped, while the
                // rock, with no itemAmount at all, is kept.
                var saved = ReadFromXml.ReadSavedInventory(game, XElement.Parse("<inventory><item Key=\"Snail\"><itemAmount>x</itemAmount>"
                    + "<itemType>Item</itemType></item><item Key=\"Rock\"><itemType>Item</itemType></item></inventory>"));
                Assert.Equal(new[] { "Rock" }, saved.Select(item => item.Key));

                var culture = CultureInfo.CurrentCulture;
                // German formatting uses a comma for decimals, so reading 0.4 as 0.4 here shows
                // the amount is parsed independently of the current culture.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    var recipe = ReadFromXml.ReadRecipe(game, XElement.Parse("<recipe><ingredients><ingredient Key=\"Snail\" Amount=\"0.4\"/>"
                        + "</ingredients><result Type=\"Item\" Key=\"EyeOfGrump\"/></recipe>"));
                    Assert.Equal(0.4m, recipe.CraftDictionary["Snail"]);
                }
                finally
                {
                    CultureInfo.CurrentCulture = culture;
                }
            });
        }

        [Fact]
        public void EveryScreenOpens()
        {
            foreach (Locations location in Enum.GetValues(typeof(Locations)))
            {
                _game.GoHome();
                _game.On(() => NavigationManager.Navigate(_game.Game, location));
                _game.Frames(60);
                // The handler's type name must be Mode plus the location name after its first four
                // characters: for ModeShop, Substring(4) is Shop and the expected type is
                // ModeShop.
                Assert.Equal("Mode" + location.ToString().Substring(4), _game.On(() => _game.Game.CurrentGameModeHandler.GetType().Name));
            }
            _game.On(() => NavigationManager.Navigate(_game.Game, Locations.ModeShop));
            _game.Frames(30);
            // Tab 2 of the shop must list both virus and tonic rows.
            _game.Tap(_game.Find<TabButton>(t => t.TabTag == 2));
            _game.Until(() => _game.Game.GameObjects.OfType<ItemButtonBar>().Any(b => b.AssociatedItem.ItemType == Item.ItemTypes.Virus)
                && _game.Game.GameObjects.OfType<ItemButtonBar>().Any(b => b.AssociatedItem.ItemType == Item.ItemTypes.Tonic));
            _game.GoHome();
        }
    }
}

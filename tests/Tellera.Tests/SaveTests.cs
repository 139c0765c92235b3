/*
 * Checks that what the game saves during play is read back when a new DataManager loads it, as on
 * a fresh start. SaveAndRestart runs a setup and stamps the creature's name with a random marker.
 * It saves game, user and shop, then polls the save folder until GameData.dat holds the marker and
 * ShopData.dat is not empty, so the load reads this save rather than an older one. It then clears
 * in-memory statistics and droppings and constructs a DataManager, which the tests expect to
 * reload everything. The first test compares against a snapshot taken before saving; the second
 * backdates the save time to check that Fed drops for the time away.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.User;
using Xunit;

namespace Tellera.Tests
{
    /// <summary>
    /// Saving as the game goes and loading at start, as a restart does.
    /// </summary>
    [Collection("Game")]
    public class SaveTests
    {
        private readonly GameFixture _game;

        public SaveTests(GameFixture game)
        {
            _game = game;
        }

        /// <summary>
        /// Searches the save folder and its subfolders for the file. It returns an empty string
        /// when the file is missing or cannot be read yet, so a polling Until simply tries again.
        /// </summary>
        private static string SavedText(string fileName)
        {
            var file = Directory.GetFiles(GameFixture.SaveFolder, fileName, SearchOption.AllDirectories).FirstOrDefault();
            try
            {
                return file == null ? "" : File.ReadAllText(file);
            }
            catch (IOException)
            {
                // The game is still writing it.
                return "";
            }
        }

        /// <summary>
        /// Saves everything, waits for the writes, then loads as a new process would, with the
        /// user statistics not yet read.
        /// </summary>
        private void SaveAndRestart(System.Action prepare)
        {
            // The name marker is "Saved" plus the first six hex digits of a new GUID, so each run
            // looks for text no earlier save contains.
            var marker = "Saved" + System.Guid.NewGuid().ToString("N").Substring(0, 6);
            _game.On(() =>
            {
                prepare();
                DataManager.Creature.Name = marker;
                DataManager.SaveFile();
                DataManager.SaveUser();
                DataManager.SaveShop();
                // Set only after the save calls, so they see any TimeOfSave that prepare set,
                // while the running game goes on from the current time.
                DataManager.TimeOfSave = TimeCalculator.GetTimeNow();
            });
            // Looks for the marker as the whole text between two tags, and for a non-empty shop
            // file.
            _game.Until(() => SavedText("GameData.dat").Contains(">" + marker + "<") && SavedText("ShopData.dat").Length > 0);
            _game.Frames(30);
            _game.On(() =>
            {
                UserStats.UserStatsDictionary.Clear();
                UserStats.UserTimerDictionary.Clear();
                UserStats.CreaturesDefeated.Clear();
                UserStats.LocationsFound.Clear();
                PoopManager.PoopList.Clear();
                // The DataManager is built only for its loading; the object itself is not kept.
                new DataManager(_game.Game);
            });
        }

        /// <summary>
        /// Values taken inside prepare, before the restart, for comparison with what is loaded.
        /// </summary>
        private class Saved
        {
            public int Xp, Str;
            public List<string> Skills, Shop;
            public Dictionary<string, string> Equipped;
        }

        [Fact]
        public void ASaveThenALoadGivesBackTheCreatureTheUserAndTheShop()
        {
            _game.GoHome();
            // A write that fails, its folder missing, holds up none of the saves after it.
            _game.On(() => Tellera.GameFramework.GameHost.GameReadWrite.WriteFile(new System.Text.StringBuilder("<a/>"), "missing/none.dat"));
            _game.Frames(30);
            Saved saved = null;
            SaveAndRestart(() =>
            {
                // A level-12 grump004 with a changed Demenor, a gift, Str 17 and a Def buff, plus
                // a desire, two droppings, 321 gold, three Snails, a badge, a recipe, seven
                // defeats and a freshly stocked shop, each checked after the load.
                var creature = _game.UseCreature("grump004", 12);
                creature.Demenor = CreatureObject.Demenors.Savant;
                creature.HasGift = true;
                creature.Str.UpdateStat(17);
                creature.AttachBuff(new CreatureBuff(new Dictionary<string, int> { { "Def", 3 } }, TimeCalculator.GetTimeNow()));
                DesireManager.AddDesireBasedOnKey(_game.Game, "food003");
                PoopManager.AddPoop(_game.Game, creature, 2);
                DataManager.User.SetGold(321);
                DataManager.User.SetItemInventory(new List<Item>());
                DataManager.User.AddItemToInventory(GameFileAccess.GetItem(_game.Game, "Snail"), 3);
                DataManager.User.UnlockBadge("badge005");
                DataManager.User.AddToRecipeList("EyeOfGrump");
                UserStats.TotalCreaturesDefeated = 7;
                ShopManager.PopulateShopInventory(_game.Game);
                // Taken after all the changes, so it holds exactly what the save should carry.
                saved = new Saved
                {
                    Xp = creature.Xp, Str = creature.Str.GetValue(), Skills = creature.GetAbilityKeyList(),
                    Equipped = creature.GetEquippedAbilities(),
                    Shop = ShopManager.Shop.GetItemInventory().Select(i => i.Key).ToList()
                };
            });
            var before = saved;

            _game.On(() =>
            {
                var creature = DataManager.Creature;
                Assert.Equal(before.Xp, creature.Xp);
                Assert.Equal(before.Str, creature.Str.GetValue());
                Assert.Equal(CreatureObject.Demenors.Savant, creature.Demenor);
                Assert.True(creature.HasGift);
                Assert.True(creature.IsBuffed);
                Assert.Equal(before.Skills, creature.GetAbilityKeyList());
                Assert.Equal(before.Equipped, creature.GetEquippedAbilities());
                Assert.Equal("food003", DesireManager.ActiveDesire.DesireKey);
                Assert.Equal(2, PoopManager.PoopList.Count);
                Assert.Equal(321, DataManager.User.Gold);
                Assert.Equal(3, DataManager.User.GetItemInventory().Where(i => i.Key == "Snail").Sum(i => i.Amount));
                Assert.True(DataManager.User.UnlockedBadges.ContainsKey("badge005"));
                Assert.True(DataManager.User.KnowsRecipe("EyeOfGrump"));
                Assert.Equal(7, UserStats.TotalCreaturesDefeated);
                Assert.Equal(before.Shop, ShopManager.Shop.GetItemInventory().Select(i => i.Key).ToList());
            });
            _game.GoHome();
        }

        [Fact]
        public void TimeAwayIsCaughtUpWhenTheSaveIsLoaded()
        {
            _game.GoHome();
            SaveAndRestart(() =>
            {
                var creature = DataManager.Creature;
                creature.Xp = StatManager.LevelToXp(12);
                creature.FullyHeal();
                creature.Fed.UpdateStat(9);
                TimerManager.TimerFed = 0;
                // Fed 9 with the save backdated 10.5 hours is expected to load as Fed 7, a drop of
                // 2 for the time away.
                DataManager.TimeOfSave = TimeCalculator.GetTimeNow().AddHours(-10.5);
            });
            _game.Frames(5);
            Assert.Equal(7, _game.On(() => DataManager.Creature.Fed.GetValue()));
            _game.GoHome();
        }
    }
}

/*
 * Keeps the one shop NPC's inventory stocked. PopulateShopInventory clears the inventory and
 * refills it in a fixed order: all food, a few recipes, eggs, tonics, then viruses.
 * CheckIfShopNeedsToBeRefreshed is the entry point that restocks and saves when the shop is empty
 * or RefreshShop is set. UpdateShopFromSaveFiles loads a saved inventory instead. Shop and
 * RefreshShop are static and shared, and the first two methods create Shop when it is missing.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraObjects;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.GameFramework.FrameworkCalculators;

#endregion

namespace Tellera.TelleraCore.TelleraManagers
{
    internal static class ShopManager
    {
        #region Local Variables

        private const byte TotalTonicsInShop = 4;
        private const byte TotalVirusesInShop = 3;
        private const byte TotalRecipesInShop = 3;

        #endregion

        #region Global Variables

        /// <summary>
        /// Null until a restock method runs; UpdateShopFromSaveFiles uses it without creating it,
        /// so one of the restock methods must run first.
        /// </summary>
        public static NpcObject Shop;
        /// <summary>
        /// Starts true, so the first check restocks the shop.
        /// </summary>
        public static bool RefreshShop = true;

        #endregion

        #region Private Methods

        private static void PopulateWithFood(TelleraMainGame game)
        {
            List<Item> foodList = GameFileAccess.GetFoodAll(game);
            Shop.ItemInventory.AddRange(foodList);
        }

        private static void PopulateWithTonics(TelleraMainGame game)
        {
            // Two fixed tonics, HP and buff, come first, followed by three random ones with
            // distinct keys.
            Shop.AddItemToInventory(TonicGenerator.GenerateHpTonic(game));
            Shop.AddItemToInventory(TonicGenerator.GenerateBuffTonic(game));
            var tmpTonicList = new List<Item>();
            // Draws until three different keys are collected; the generator must be able to yield
            // at least three distinct tonic keys, or this loop never ends.
            while (tmpTonicList.Count < 3)
            {
                bool duplicateKey = false;
                Item tmpTonic = TonicGenerator.GenerateTonic(game);
                foreach (Item currentItem in tmpTonicList)
                {
                    if (currentItem.Key == tmpTonic.Key)
                        duplicateKey = true;
                }
                if (!duplicateKey)
                    tmpTonicList.Add(tmpTonic);
            }
            foreach (Item item in tmpTonicList)
            {
                Shop.AddItemToInventory(item);
            }
        }

        private static void PopulateWithViruses(TelleraMainGame game)
        {
            var tmpList = new List<Item>();
            // The same distinct-key draw as for tonics, up to TotalVirusesInShop (3); the break
            // stops scanning at the first match.
            while (tmpList.Count < TotalVirusesInShop)
            {
                bool duplicateKey = false;
                ItemVirus tmpItem = VirusGenerator.GenerateVirus(game);
                foreach (Item currentItem in tmpList)
                {
                    if (currentItem.Key == tmpItem.Key)
                    {
                        duplicateKey = true;
                        break;
                    }
                }
                if (!duplicateKey)
                    tmpList.Add(tmpItem);
            }
            foreach (Item item in tmpList)
            {
                Shop.AddItemToInventory(item);
            }
        }

        private static void RemoveItemType(Item.ItemTypes itemType)
        {
            // Iterates a ToList snapshot, so removing entries from ItemInventory inside the loop
            // does not disturb the enumeration.
            foreach (Item eachItem in Shop.GetItemInventory().ToList())
            {
                if (eachItem.ItemType == itemType)
                {
                    Shop.ItemInventory.Remove(eachItem);
                }
            }
        }

        private static void AddItemType(List<Item> itemList, Item.ItemTypes itemType)
        {
            // Appends only the entries of itemType from itemList, keeping their order.
            foreach (Item eachItem in itemList)
            {
                if (eachItem.ItemType == itemType)
                {
                    Shop.ItemInventory.Add(eachItem);
                }
            }
        }

        private static bool CheckIfShopIsEmpty()
        {
            return Shop.GetItemInventory().Count <= 0;
        }

        private static void PopulateWithRecipes(TelleraMainGame game)
        {
            // RecipeGenerator picks TotalRecipesInShop recipes, and they go straight into
            // ItemInventory rather than through AddItemToInventory.
            List<ItemRecipe> recipeList = RecipeGenerator.GetAFewRecipes(game, TotalRecipesInShop);
            foreach (ItemRecipe eachRecipe in recipeList)
            {
                Shop.ItemInventory.Add(eachRecipe);
            }
        }

        private static void PopulateWithEggs(TelleraMainGame game)
        {
            // One default egg, then up to three more with creature keys drawn without repeats; if
            // only two keys exist, the cap lowers numberOfEggs to 2 and the shop gets three eggs
            // in all.
            int numberOfEggs = 3;
            Shop.AddItemToInventory(EggGenerator.GenerateEgg(game));
            List<string> creatureKeyList = GameFileAccess.GetAllCreatureKeys(game);
            if (numberOfEggs > creatureKeyList.Count)
                numberOfEggs = creatureKeyList.Count;
            for (int a = 0; a < numberOfEggs; a++)
            {
                string creatureKey = RandomNumberCalculator.RandomEntryFromList(creatureKeyList);
                ItemEgg tmpEgg = EggGenerator.GenerateEgg(game, creatureKey);
                Shop.AddItemToInventory(tmpEgg);
                // Removing the drawn key keeps later eggs in this loop from repeating a creature.
                creatureKeyList.Remove(creatureKey);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// An empty shop is always restocked and saved even when no refresh is pending; that
        /// restock also answers a pending refresh.
        /// </summary>
        public static void CheckIfShopNeedsToBeRefreshed(TelleraMainGame game)
        {
            if (Shop == null)
                Shop = new NpcObject(game);
            // The empty check runs before the flag check, so a newly created Shop is filled on
            // this same call.
            if (CheckIfShopIsEmpty())
            {
                RefreshShop = false;
                PopulateShopInventory(game);
                DataManager.SaveShop();
                return;
            }
            if (!RefreshShop)
                return;
            RefreshShop = false;
            PopulateShopInventory(game);
            DataManager.SaveShop();
        }

        public static void PopulateShopInventory(TelleraMainGame game)
        {
            if (Shop == null)
                Shop = new NpcObject(game);
            // Clearing first makes every call a full replacement rather than an addition.
            Shop.ItemInventory.Clear();
            PopulateWithFood(game);
            PopulateWithRecipes(game);
            PopulateWithEggs(game);
            PopulateWithTonics(game);
            PopulateWithViruses(game);
        }

        public static void UpdateShopFromSaveFiles(List<Item> itemList)
        {
            // The previous list is emptied, then ItemInventory is set to itemList.
            Shop.ItemInventory.Clear();
            Shop.ItemInventory = itemList;
        }

        #endregion
    }
}

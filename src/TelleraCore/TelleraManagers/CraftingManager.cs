/*
 * Runs crafting from shared static state. AddToCraftingPool adds each item's CraftingValue under
 * its key, and once the pooled values sum to at least 1 the pool is matched against recipes loaded
 * lazily from game files. A recipe matches an identical pool, or a pool in which at least three of
 * its materials lie within 0.11 of the required amount. The first matching recipe gives the
 * output, tonics are generated fresh, and an "item000" item is used when nothing matches. If the
 * bag has room, the pooled materials are removed, the result is added and an alert is queued for
 * the calling context, and the pool stays filled until ResetCrafting clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework.FrameworkContent;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.Items.ItemComponents;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;

namespace Tellera.TelleraCore.TelleraManagers
{
    public class CraftingManager
    {
        /// <summary>
        /// Fetched by CheckCraftingRecipies on first use and kept afterwards. The order of this
        /// list decides which recipe wins when several match.
        /// </summary>
        private static List<CraftingRecipe> _craftingRecipies = new List<CraftingRecipe>();
        private const byte ListSize = 3;
        private const byte RequiredMatches = 3;
        /// <summary>
        /// Largest difference allowed for one material to count as a match: with 0.4 required, a
        /// pooled 0.5 counts and a pooled 0.55 does not.
        /// </summary>
        private const decimal MatVariance = .11M; //0.1M == 10%

        public static byte SelectedCraftingIndex;
        public static List<Item> StoredCraftingItems = new Item[ListSize].ToList();
        public static Dictionary<string, decimal> CraftingPool = new Dictionary<string, decimal>();
        public static bool ShowCraftingMenu;
        public static bool SelectAnItemForCrafting;
        public static bool CraftingComplete;
        public static Item IncomingItem;

        public enum CraftingContext
        {
            Bag, UserInfo
        }

        public static NotificationManager.NotifcationTypes GetNotificationContext(CraftingContext context)
        {
            switch (context)
            {
                case CraftingContext.Bag:
                    return NotificationManager.NotifcationTypes.BagItem;
                case CraftingContext.UserInfo:
                    return NotificationManager.NotifcationTypes.User;
            }
            return NotificationManager.NotifcationTypes.BagItem;
        }

        /// <summary>
        /// An Hp component gives "Hp", and a Buff component gives all its buff keys joined in
        /// dictionary order. Other components are skipped, and only the first Hp or Buff component
        /// is used. With neither kind present the key is empty.
        /// </summary>
        private static string GetTonicKey(Item item)
        {
            var key = "";
            foreach (var itemComponent in item.GetItemComponents())
            {
                if (itemComponent.TypeOfComponent == ItemComponent.ItemComponents.Hp)
                {
                    key += "Hp";
                    break;
                }
                if (itemComponent.TypeOfComponent != ItemComponent.ItemComponents.Buff)
                {
                    continue;
                }
                foreach (var buff in itemComponent.BuffDictionary)
                {
                    key += buff.Key;
                }
                break;
            }
            return key;
        }


        private static void CheckCraftingRecipies(TelleraMainGame game)
        {
            // Recipes are fetched only while the cached list is empty, so an empty result is
            // fetched again on the next call.
            if (_craftingRecipies.Any())
            {
                return;
            }

            _craftingRecipies = GameFileAccess.GetRecipeAll(game);
        }

        private static Item DetermineItemCrafted(TelleraMainGame game)
        {
            var noInputItem = GameFileAccess.GetItem(game, "item000");

            CheckCraftingRecipies(game);

            foreach (var recipe in _craftingRecipies)
            {
                var recipeWasFulfilled = CompareRecipie(CraftingPool, recipe.CraftDictionary);
                if (!recipeWasFulfilled)
                {
                    continue;
                }

                var outputItem = recipe.OutputItem;
                var itemType = recipe.OutputItem.ItemType;
                if (itemType == Item.ItemTypes.Tonic)
                    return TelleraGenerators.TonicGenerator.GenerateTonic(game, outputItem);
                return recipe.OutputItem;
            }
            return noInputItem;
        }

        /// <summary>
        /// An exact match of keys and amounts succeeds at once. Otherwise recipe materials found in
        /// the pool within MatVariance are counted, and RequiredMatches of them are needed; extra
        /// pool materials are ignored. Example: recipe {a 0.4, b 0.3, c 0.3} against pool {a 0.45,
        /// b 0.25, c 0.3, d 0.1} gives three matches and succeeds. A recipe with fewer than three
        /// materials can only succeed by exact match.
        /// </summary>
        public static bool CompareRecipie(Dictionary<string, decimal> currentPool, Dictionary<string, decimal> recipe)
        {
            var matchesFound = 0;

            if (DictionariesMatch(currentPool, recipe))
            {
                return true;
            }
            foreach (var recipeItem in recipe)
            {
                foreach (var playerItem in currentPool)
                {
                    if (playerItem.Key != recipeItem.Key)
                    {
                        continue;
                    }
                    if (Math.Abs(recipeItem.Value - playerItem.Value) > MatVariance)
                    {
                        break;
                    }

                    matchesFound++;
                    break;
                }
            }

            return matchesFound >= RequiredMatches;
        }

        private static bool DictionariesMatch<TKey, TValue>(Dictionary<TKey, TValue> first, Dictionary<TKey, TValue> second)
        {
            // Same count, and every key/value pair of first is also in second, so the values must
            // be exactly equal.
            return first.Count == second.Count && !first.Except(second).Any();
        }

        /// <summary>
        /// For each pooled key, the first inventory entry with that key is passed to
        /// RemoveItemFromInventory, whatever amount was pooled. The break right after stops the
        /// loop over the inventory it just changed.
        /// </summary>
        private static void ConsumeItemPool()
        {
            foreach (var poolItem in CraftingPool)
            {
                foreach (var inventoryItem in DataManager.User.ItemInventory)
                {
                    if (inventoryItem.Key != poolItem.Key)
                    {
                        continue;
                    }

                    DataManager.User.RemoveItemFromInventory(inventoryItem);
                    break;
                }
            }
        }

        private static UiBox GenerateCraftedItemNotifcation(TelleraMainGame game, Item item, CraftingContext context)
        {
            if (item == null)
            {
                return null;
            }
            var alertBox = new AlertBox(game, item);
            // The no-recipe item keeps its own click sound and no shine, while any recipe result
            // gets the purple shine and the unlock sound.
            if (item.Key == "item000")
            {
                alertBox.BoxSound = item.ClickSound;
            }
            else
            {
                alertBox.ShowBackgroundShine(GameColours.LightPurple);
                alertBox.BoxSound = game.SoundEffects["UnlockedSound"];
            }
            return alertBox;
        }

        /// <summary>
        /// Space is checked before anything is consumed, so a full bag leaves the materials in the
        /// inventory and shows a bag-full alert instead. CraftingComplete is set on both paths, and
        /// when there is room even the no-recipe item is added.
        /// </summary>
        private static void CompleteCrafting(TelleraMainGame game, CraftingContext context)
        {
            var item = DetermineItemCrafted(game);
            UiBox alertBox;
            if (DataManager.User.EnoughSpaceInInventory(item))
            {
                ConsumeItemPool();
                DataManager.User.AddItemToInventory(item);
                alertBox = GenerateCraftedItemNotifcation(game, item, context);
            }
            else
            {
                alertBox = NotificationManager.GenerateBagFullNotification(game);
            }
            NotificationManager.AddNotification(GetNotificationContext(context), alertBox);
            CraftingComplete = true;
        }

        private static void CheckCraftingPoolForCompletion(TelleraMainGame game, CraftingContext context)
        {
            CraftingComplete = false;
            if (GetCraftingCompletionPercentage() >= 1M)
            {
                CompleteCrafting(game, context);
            }
        }

        /// <summary>
        /// Tonics are keyed by their effect rather than their item key, so tonics with the same
        /// effect share one key.
        /// </summary>
        public static string GenerateRecipeOutputKey(Item item)
        {
            var itemType = item.ItemType;
            switch (itemType)
            {
                case Item.ItemTypes.Tonic:
                    return GetTonicKey(item);
            }
            return item.Key;
        }

        public static List<CraftingRecipe> GetCraftingRecipes(TelleraMainGame game)
        {
            CheckCraftingRecipies(game);
            return _craftingRecipies;
        }

        /// <summary>
        /// Copies the first ListSize items into a fresh list, so itemList must hold at least that
        /// many entries.
        /// </summary>
        public static void SetStoredItems(List<Item> itemList)
        {
            ClearStoredItems();
            for (var itemCount = 0; itemCount < ListSize; itemCount++)
            {
                StoredCraftingItems[itemCount] = itemList[itemCount];
            }
        }

        public static void ClearStoredItems()
        {
            StoredCraftingItems = new Item[ListSize].ToList();
        }

        /// <summary>
        /// Example: adding two items with key X and CraftingValue 0.3 each leaves X at 0.6. Each
        /// addition checks whether the pool is now complete.
        /// </summary>
        public static void AddToCraftingPool(TelleraMainGame game, CraftingContext context, Item item)
        {
            var key = item.Key;
            if (CraftingPool.ContainsKey(key))
            {
                CraftingPool[key] += item.CraftingValue;
            }
            else
            {
                CraftingPool.Add(key, item.CraftingValue);
            }

            CheckCraftingPoolForCompletion(game, context);
        }

        /// <summary>
        /// Sums every pooled value and caps the total at 1, so 0.4 + 0.35 + 0.3 gives 1.05,
        /// reported as 1.
        /// </summary>
        public static decimal GetCraftingCompletionPercentage()
        {
            var percentage = CraftingPool.Sum(entry => entry.Value);
            if (percentage > 1)
            {
                percentage = 1;
            }
            return percentage;
        }

        /// <summary>
        /// Empties the pool, which CompleteCrafting leaves filled; StoredCraftingItems is not
        /// touched.
        /// </summary>
        public static void ResetCrafting()
        {
            CraftingComplete = false;
            CraftingPool.Clear();
        }
    }
}

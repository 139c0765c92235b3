/*
 * Turns crafting recipes from game data into ItemRecipe items. Each one's key is the output's key
 * plus "Recipe", and its description is the output's name followed by a colon. Rarity is always
 * Rare, value is 8, and it has the "Recipe" click sound. GetAllRecipes builds a static list on its
 * first call and then returns that same list. GetAFewRecipes builds new items each time and picks
 * recipes without repeats.
 */
using System.Collections.Generic;
using System.Linq;
using Tellera.TelleraCore.DataAccess;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Items;

namespace Tellera.TelleraCore.TelleraGenerators
{
    public static class RecipeGenerator
    {
        private const int BasicValue = 8;
        /// <summary>
        /// Filled by GenerateItemRecipeList and handed out directly, so any change a caller makes
        /// to it is seen by later callers. If game data has no recipes, the list stays empty and
        /// the next call rebuilds it.
        /// </summary>
        private static readonly List<ItemRecipe> ItemRecipeList = new List<ItemRecipe>();
        
        public static List<ItemRecipe> GetAFewRecipes(TelleraMainGame game, int amount)
        {
            var list = new List<ItemRecipe>();

            var craftingRecipes = GameFileAccess.GetRecipeAll(game);

            // Caps the count at the number of recipes available. Each chosen recipe is removed, so
            // with 5 recipes and amount 3 the draws come from 5, then 4, then 3 entries and never
            // repeat.
            if (craftingRecipes.Count < amount)
            {
                amount = craftingRecipes.Count;
            }

            for (var i = 0; i < amount; i++)
            {
                var randomNum = RandomNumberCalculator.RandomNext(0x0, craftingRecipes.Count);
                var recipe = GenerateRecipe(game, craftingRecipes[randomNum]);
                list.Add(recipe);
                craftingRecipes.RemoveAt(randomNum);
            }
        
            return list;
        }

        public static List<ItemRecipe> GetAllRecipes(TelleraMainGame game)
        {
            if (!ItemRecipeList.Any())
            {
                GenerateItemRecipeList(game);
            }
            return ItemRecipeList;
        }

        public static ItemRecipe GenerateRecipe(TelleraMainGame game, CraftingRecipe craftingRecipie)
        {
            var output = craftingRecipie.OutputItem;

            var key = GenerateRecipeKey(output);
            var name = GenerateRecipeName(output);
            var description = GenerateRecipeDescription(output);
            var value = GenerateRecipeValue(output.Rarity);
            var rarity = GenerateRecipeRarity(output.Rarity);

            var sound = game.SoundEffects["Recipe"];

            return new ItemRecipe(game, key, name, description,
                rarity, value, output) {SubDescription = "A how-to guide", ClickSound = sound};
        }

        /// <summary>
        /// The rarity and value helpers ignore their arguments: every recipe is Rare and worth
        /// BasicValue.
        /// </summary>
        private static Item.ItemRarity GenerateRecipeRarity(Item.ItemRarity outputItemRarity)
        {
            return Item.ItemRarity.Rare;
        }

        private static int GenerateRecipeValue(Item.ItemRarity rarity)
        {
            return BasicValue;
        }
    
        private static string GenerateRecipeName(Item item)
        {
            return "Recipe";
        }

        private static string GenerateRecipeDescription(Item outputItem)
        {
            return string.Format("{0}:", outputItem.Name);
        }

        private static string GenerateRecipeKey(Item item)
        {
            return item.Key + "Recipe";
        }

        private static void GenerateItemRecipeList(TelleraMainGame game)
        {
            var craftingRecipes = GameFileAccess.GetRecipeAll(game);

            foreach (var recipe in craftingRecipes)
            {
                var itemRecipe = GenerateRecipe(game, recipe);
                ItemRecipeList.Add(itemRecipe);
            }
        }
    }
}

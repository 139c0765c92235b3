/*
 * Pairs the crafting materials and amounts a recipe needs with the item it produces. The output
 * key is derived at construction through CraftingManager.GenerateRecipeOutputKey.
 */
using System.Collections.Generic;
using Tellera.TelleraCore.TelleraObjects.Items;

namespace Tellera.TelleraCore.TelleraManagers
{
    public class CraftingRecipe
    {
        public Dictionary<string, decimal> CraftDictionary;
        public Item OutputItem;
        public string OutputKey;

        public CraftingRecipe(Dictionary<string, decimal> craftDictionary, Item outputItem)
        {
            CraftDictionary = craftDictionary;
            OutputItem = outputItem;
            OutputKey = CraftingManager.GenerateRecipeOutputKey(outputItem);
        }
    }
}

/*
 * Recipe item that, when used, adds the crafting output key derived from its output item to the
 * user's known recipes, then runs the base item use.
 */
using Tellera.TelleraCore.TelleraManagers;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.Items
{
    public class ItemRecipe : Item
    {
        //CONST DATA
        private const string RecipeTextureKey = "Recipe";

        /// <summary>
        /// The type is set after the base constructor, since this base overload takes no type
        /// argument.
        /// </summary>
        public ItemRecipe(TelleraMainGame game, string key, string name, string description, ItemRarity rarity, int value, Item outputItem) : 
            base(
                game, key, name, game.Textures[RecipeTextureKey], description, rarity, value)
        {
            OutputItem = outputItem;
            ItemType = ItemTypes.Recipe;
            OutputKey = CraftingManager.GenerateRecipeOutputKey(outputItem);
        }

        private void TryToLearnRecipe()
        {
            // A key the user already knows is not added again, but base.UseItem still runs either
            // way.
            if (!DataManager.User.KnowsRecipe(OutputKey))
            {
                DataManager.User.AddToRecipeList(OutputKey);
            }
        }

        public override void UseItem()
        {
            TryToLearnRecipe();
            base.UseItem();
        }
    }
}

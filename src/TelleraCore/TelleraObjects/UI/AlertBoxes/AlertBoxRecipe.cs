/*
 * Shows a crafting recipe: the output item through the base decorator, and one row per ingredient
 * with its picture on the left and its share as a percentage on the right. The constructor fills
 * three parallel lists from the recipe, and Draw walks them by row index. If the user holds every
 * ingredient, a Select button appears. Pressing it stores the ingredients with the crafting
 * manager, closes the box and navigates to the library origin.
 */
using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkContent;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Items;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GamePad = Microsoft.Xna.Framework.Input.GamePad;

namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes
{
    internal class AlertBoxRecipe : AlertBox
    {
        private const float TextScale = 0.75f;
        private const float ItemScaleAlteration = 0.7f;
        private const short IngredientBaseY = -65;
        private const byte IngredientMarginY = 85;

        private Vector2 ItemScale { get { return Scale * ItemScaleAlteration; } }
        private Vector2 TextPadding { get { return new Vector2(0, 10 * Scale.Y); } }
        private Vector2 IngredientPadding { get { return new Vector2(10 * Scale.X, 0); } }

        /// <summary>
        /// The lists stay index-aligned. A null item or texture is added rather than skipped, so
        /// entry i always belongs to the same ingredient.
        /// </summary>
        readonly List<string> _percentageList = new List<string>();
        readonly List<Texture2D> _itemList = new List<Texture2D>();
        readonly List<Item> _ingredientList = new List<Item>();

        public AlertBoxRecipe(TelleraMainGame game, CraftingRecipe craftingRecipe)
            : base(game)
        {
            ShowItemDecorator(game, craftingRecipe.OutputItem);
            foreach (var ingredient in craftingRecipe.CraftDictionary)
            {
                var item = GameFileAccess.GetItem(game, ingredient.Key);
                _ingredientList.Add(item);
                _itemList.Add(item?.SpriteTexture);
                // The value is scaled to a percentage with up to two decimals: 0.125 shows as
                // 12.5%, 0.33333 as 33.33% and 1 as 100%.
                var value = ingredient.Value * 100;
                string percentage = value.ToString("0.##") + "%";
                _percentageList.Add(percentage);
            }

            if (!HasIngredients(DataManager.User, _ingredientList))
                return;
            LowerButtonLeft.Text = "Select";
            ShowLowerButtonLeft();
        }

        private static bool HasIngredients(NpcObject user, IEnumerable<Item> ingredientList)
        {
            // An ingredient that failed to load counts as held, and a recipe with no ingredients
            // passes because All is true for an empty sequence.
            return ingredientList.All(ingredient => ingredient == null || user.IsItemInInventory(ingredient));
        }

        private void SetIngredients()
        {
            CraftingManager.SetStoredItems(_ingredientList);
            DismissAlertBox();
            NavigationManager.Navigate(NavigationManager.LibraryOrigin);
        }

        private Vector2 ItemPadding(Texture2D spriteTexture)
        {
            return new Vector2(spriteTexture.Width / 2f * ItemScale.X, 0);
        }

        private Vector2 GetNewPosition(int rowNumber)
        {
            // Rows start 65 scaled units above Position and step 85 down. At scale 1, rows 0, 1
            // and 2 sit at Y-65, Y+20 and Y+105, and the column offset is zero.
            var newY = IngredientBaseY * Scale.Y;
            var position = Position + new Vector2(0, newY);
            short collumnMargin = 0;
            float rowMargin = IngredientMarginY * rowNumber * Scale.Y;
            return position + new Vector2(collumnMargin, rowMargin);
        }

        private void DrawPercentage(SpriteBatch spriteBatch, string percentage, int rowNumber)
        {
            spriteBatch.DrawString(GameHost.GameFont, percentage, GetNewPosition(rowNumber) + IngredientPadding + TextPadding, GameColours.TextColour,
                0, TextOrigin(percentage, TextObject.TextAlignment.Near), Scale * TextScale, SpriteEffects.None, TextLayerDepth);
        }

        private void DrawItem(SpriteBatch spriteBatch, Texture2D spriteTexture, int rowNumber)
        {
            // The item is centred half its scaled width plus 10 units left of the row's X, so its
            // right edge lands 10 units left of X. A 100-wide texture at scale 1 (item scale 0.7)
            // is centred at X-45 and spans X-80 to X-10.
            spriteBatch.Draw(spriteTexture, GetNewPosition(rowNumber) - (IngredientPadding + ItemPadding(spriteTexture)), null, Color.White,
                0f, TextureCalculator.GetOrigin(spriteTexture, TextureCalculator.Origin.Centre), ItemScale, SpriteEffects.None, TextLayerDepth);
        }

        protected override void LowerButtonLeftAction()
        {
            SetIngredients();
            base.LowerButtonLeftAction();
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The three lists are filled together in the constructor, so one index covers all of
            // them. An ingredient that could not be loaded has no picture.
            for (int i = 0; i < _percentageList.Count; i++)
            {
                if (_itemList[i] != null)
                    DrawItem(spriteBatch, _itemList[i], i);
                DrawPercentage(spriteBatch, _percentageList[i], i);
            }
            base.Draw(gameTime, spriteBatch);
        }
    }
}

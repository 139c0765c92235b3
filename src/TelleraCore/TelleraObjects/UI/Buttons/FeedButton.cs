/*
 * Feed button whose face shows either the item to feed or a no-food texture. The constructor
 * checks the user's inventory for a stack with the item's name and an amount above zero. If none
 * is found, it clears DataManager.FeedButtonItem and shows the no-food face. Update switches back
 * to that face whenever the shared item becomes null. A click with no item set raises an alert
 * that navigates to the bag or the shop. A click with an item set asks the creature to try feeding
 * it.
 */
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraModes;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.UI.Buttons
{
    public class FeedButton : ButtonObject
    {
        private readonly Texture2D _noFoodTexture;
        public static string NoFoodKey = "NoFood";
        private readonly CreatureObject _creature;

        public FeedButton(TelleraMainGame game, Vector2 position, Item item) : base(game, position)
        {
            _creature = DataManager.Creature;
            _noFoodTexture = game.Textures[NoFoodKey];
            if (!CheckUserInventoryForItem(DataManager.User, item))
            {
                // Clearing the shared selection keeps ClickAction and Update on their no-food
                // paths.
                DataManager.FeedButtonItem = null;
                SpriteTexture = _noFoodTexture;
                Origin = TextureCalculator.GetOrigin(_noFoodTexture, TextureCalculator.Origin.Centre);
            }
            else
            {
                SpriteTexture = item.SpriteTexture;
                Origin = TextureCalculator.GetOrigin(item.SpriteTexture, TextureCalculator.Origin.Centre);
            }
        }

        /// <summary>
        /// Only the texture is swapped; Origin keeps the value from the last texture set.
        /// </summary>
        public void ResetFeedButton()
        {
            SpriteTexture = _noFoodTexture;
        }

        private static bool CheckUserInventoryForItem(NpcObject user, Item feedButtonItem)
        {
            // A null item counts as missing. Otherwise items match by Name, not by instance, so
            // any same-named stack with stock counts.
            if (feedButtonItem == null) return false;

            foreach (Item item in user.GetItemInventory())
            {
                if (item.Name == feedButtonItem.Name && item.Amount > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public override void ClickAction(GameTime gameTime)
        {
            if (DataManager.FeedButtonItem == null)
            {
                // Becomes true when any inventory item is of type Food. The bag prompt is the
                // default, and the shop prompt replaces it only when this stays false.
                bool noFoodInInventory = false;

                foreach (var item in DataManager.User.GetItemInventory())
                {
                    if (item.ItemType == Item.ItemTypes.Food)
                    {
                        noFoodInInventory = true;
                    }
                }

                string alertText = "Get food from your bag?";

                NavigationManager.NavigationLocations navTarget = NavigationManager.NavigationLocations.ModeBag;

                // The bag prompt's icon is the sprite of the food loaded as "food001" through
                // GameFileAccess.
                Texture2D imageIcon = GameFileAccess.GetFood(TelleraGame, "food001").SpriteTexture;

                if (!noFoodInInventory)
                {
                    alertText = "Get food from the shop?";
                    navTarget = NavigationManager.NavigationLocations.ModeShop;
                    imageIcon = TelleraGame.Textures["GoldBagButton"];
                }
                var alert = new AlertBoxNavigation(TelleraGame, alertText, "No Food!", navTarget);

                alert.ShowItemDecorator(imageIcon);

                alert.ShowBothConfirmDismissButtons();

                // The alert is queued with NotificationManager, and the click ends here without
                // feeding.
                NotificationManager.AddNotification(alert);
                return;
            }

            var itemTarget = DataManager.FeedButtonItem;
            _creature.TryToFeed(itemTarget);
        }

        public override void Update(GameTime gameTime)
        {
            // Checked every frame so the face follows the shared selection when it is cleared
            // elsewhere. The texture comparison avoids reassigning when it is already the no-food
            // face.
            if (DataManager.FeedButtonItem == null && _noFoodTexture != null && SpriteTexture != _noFoodTexture)
            {
                SpriteTexture = _noFoodTexture;
            }

            base.Update(gameTime);
        }
    }
}

/*
 * Turns in-app purchase product ids into game effects and display data, and gives platform
 * subclasses empty virtual store operations to override. The static methods lowercase the id
 * before matching, so "100Gold" and "100gold" are treated alike. Each one switches over the same
 * four keys plus a fallback. FufillProduct applies the reward and then saves the user whatever the
 * id was. LockedProducts is a shared static dictionary that this class does not fill.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Shop;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.GameFramework.PlatformSpecific
{
    public class GameStoreManager
    {
        #region IAP

        public static Dictionary<string, IapProduct> LockedProducts = new Dictionary<string, IapProduct>();

        private const string Gold100Key = "100gold";
        private const string Gold500Key = "500gold";
        private const string Gold1000Key = "1000gold";
        public const string BadgeKey = "badge000";

        /// <summary>
        /// Grants the badge product: unlocks and toggles the badge on the user, then shows a pin
        /// notification for it.
        /// </summary>
        private static void FufillBadge()
        {
            DataManager.User.UnlockBadge(BadgeKey);
            DataManager.User.ToggleBadge(BadgeKey);
            NotificationManager.ShowPinNotification(BadgeKey);
        }

        private static void FufillGold(int amount)
        {
            DataManager.User.AddGold(amount);
            TelleraMainGame.Invoke.SoundEffects["CoinSound"].Play();
        }

        public static void FufillProduct(TelleraMainGame game, string productId)
        {
            // The badge also navigates to the ModeTellera location. The three gold keys add 100,
            // 500 or 1000 gold with a coin sound. The two named test ids and any unknown id each
            // add 1 gold. A null productId throws before any case runs.
            switch (productId.ToLower())
            {
                case BadgeKey:
                    FufillBadge();
                    NavigationManager.Navigate(game, NavigationManager.NavigationLocations.ModeTellera);
                    break;
                case Gold100Key:
                    FufillGold(100);
                    break;
                case Gold500Key:
                    FufillGold(500);
                    break;
                case Gold1000Key:
                    FufillGold(1000);
                    break;
                case "android.test.purchased":
                    FufillGold(1);
                    break;
                case "gold.coins.consumable_x25":
                    FufillGold(1);
                    break;
                default:
                    FufillGold(1);
                    break;
            }
            // Saved after every branch, so the reward is persisted at once.
            DataManager.SaveUser();
        }

        public static Texture2D GetProductTexture(TelleraMainGame game, string productId)
        {
            productId = productId.ToLower();
            switch (productId)
            {
                case BadgeKey:
                    return game.Textures["MoneybagsForIAP"];
                case Gold100Key:
                    return game.Textures["CoinButton"];
                case Gold500Key:
                    return game.Textures["DoubleCoin"];
                case Gold1000Key:
                    return game.Textures["GoldBagButton"];
                default:
                    // Unknown ids share the 100-gold coin texture.
                    return game.Textures["CoinButton"];
            }
        }

        public static Texture2D GetProductIcon(TelleraMainGame game, string productId)
        {
           return null;
        }

        public static string GetProductDescription(string productId, string cost)
        {
            productId = productId.ToLower();
            switch (productId)
            {
                case BadgeKey:
                    // No space is added: cost "0.99" gives "0.99- Double gold gain".
                    return cost + "- Double gold gain";
                case Gold100Key:
                    return cost;
                case Gold500Key:
                    return cost;
                case Gold1000Key:
                    return cost;
                default:
                    return cost + "- Testing sub";
            }
        }

        public static string GetProductName(string productId)
        {
            productId = productId.ToLower();
            switch (productId)
            {
                case Gold100Key:
                    return "100 Gold";
                case Gold500Key:
                    return "500 Gold";
                case Gold1000Key:
                    return "1000 Gold";
                case BadgeKey:
                    return "Capitalism Badge";
                default:
                    return "Testing";
            }
        }

        public virtual Task<bool> SetupStore()
        {
            // Returns a null task, not a completed one; a real task comes only from a platform
            // subclass that overrides this.
            return null;
        }

        public virtual void DismissStore()
        {
        }

        public virtual void BuyProduct(string productId)
        {
        }

        public virtual Task<Dictionary<string, IapProduct>> GetLockedProducts()
        {
            // A completed task whose result is null, so awaiting it yields no dictionary.
            return Task.FromResult<Dictionary<string, IapProduct>>(null);
        }

        #endregion
    }
}

/*
 * Connects the shared store manager to Android by passing calls to MainActivity's store connection
 * and its product list. SetupStore opens that connection and reports true straight away.
 * GetLockedProducts rebuilds the LockedProducts cache from MainActivity.Products on each call.
 * DismissStore clears that cache before closing the connection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Tellera.GameFramework.FrameworkManagers;
using Tellera.GameFramework.PlatformSpecific;
using Tellera.TelleraCore;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraModes;
using Tellera.TelleraCore.TelleraObjects.Shop;
using Xamarin.InAppBilling;

namespace Tellera.Droid.PlatformSpecific
{
    internal class GameStoreManagerAndroid : GameStoreManager
    {
        public override async Task<bool> SetupStore()
        {
            MainActivity.Invoke.OpenStoreConnection();
            return true;
        }

        public override void DismissStore()
        {
            LockedProducts.Clear();
            MainActivity.Invoke.CloseStoreConnection();
        }

        public override async Task<Dictionary<string, IapProduct>> GetLockedProducts()
        {
            // With no products listed this returns null rather than an empty dictionary, and the
            // cache is left as it was.
            if (!MainActivity.Products.Any())
                return null;

            LockedProducts.Clear();

            foreach (var product in MainActivity.Products)
            {
                // The badge product is left out once the user already holds that badge, so it is
                // not offered for sale again.
                if (product.ProductId == BadgeKey && DataManager.User.UnlockedBadges.ContainsKey(BadgeKey))
                    continue;
                var key = product.ProductId;
                var price = product.Price;
                var iapProduct = new IapProduct
                {
                    ProductId = key,
                    ProductName = GetProductName(key),
                    ProductTexture = GetProductTexture(TelleraMainGame.Invoke, key),
                    ProductDescription = GetProductDescription(key, price)
                };

                // Dictionary.Add throws if two products share a ProductId.
                LockedProducts.Add(product.ProductId, iapProduct);
            }

            return LockedProducts;
        }

        public override void BuyProduct(string productId)
        {
            // Only the first product with a matching id is bought, because of the break; an
            // unknown id does nothing.
            foreach (var product in MainActivity.Products.Where(product => product.ProductId == productId))
            {
                MainActivity.Invoke.BuyProduct(product);
                break;
            }
        }
    }
}

// Stand-in for the Google Play billing service (Xamarin.InAppBilling). It answers unpaid: it
// lists a product for each id asked for, with no price, and buying completes no purchase. Only a
// test's own call to RecordPurchase puts a purchase into it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace Xamarin.InAppBilling
{
    public static class ItemType
    {
        public const string InAppProduct = "inapp";
    }

    public class Product
    {
        public string ProductId { get; set; }
        public string Price { get; set; } = "";
    }

    public class Purchase
    {
        public string ProductId { get; set; }
    }

    public class InAppBillingHandler
    {
        private static readonly List<Purchase> Purchases = new List<Purchase>();

        public static void RecordPurchase(string productId)
        {
            lock (Purchases)
                Purchases.Add(new Purchase { ProductId = productId });
        }

        /// <summary>
        /// Does nothing here, while the real handler reads the purchase result Play returns.
        /// </summary>
        public void HandleActivityResult(int requestCode, Result resultCode, Intent data) { }

        public IList<Purchase> GetPurchases(string itemType)
        {
            lock (Purchases)
                return Purchases.ToList();
        }

        public bool ConsumePurchase(Purchase purchase)
        {
            lock (Purchases)
                return Purchases.Remove(purchase);
        }

        public Task<IList<Product>> QueryInventoryAsync(IList<string> skuList, string itemType)
        {
            IList<Product> products = skuList.Select(sku => new Product { ProductId = sku }).ToList();
            return Task.FromResult(products);
        }

        public void BuyProduct(Product product) { }
    }

    public class InAppBillingServiceConnection
    {
        public InAppBillingServiceConnection(Activity activity, string publicKey) { }

        public event Action OnConnected;

        public bool Connected { get; private set; }

        public InAppBillingHandler BillingHandler { get; private set; }

        /// <summary>
        /// Connects at once and raises OnConnected before returning, while the real connection
        /// binds to the Play service and raises it later.
        /// </summary>
        public void Connect()
        {
            Connected = true;
            BillingHandler = new InAppBillingHandler();
            OnConnected?.Invoke();
        }

        public void Disconnect()
        {
            Connected = false;
        }
    }

    public static class Resource
    {
        public static class String
        {
            public static int library_name;
        }
    }
}

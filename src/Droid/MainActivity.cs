/*
 * Launches the game on Android and handles Google Play in-app billing and location-provider checks
 * for the shared game code. OnCreate publishes the activity through the static Invoke field,
 * creates and runs MainGame, and shows the game's view. OpenStoreConnection creates a billing
 * connection when none is connected. Once it connects, the activity fills Products from an
 * inventory query and consumes earlier purchases other than "badge000". BuyProduct consumes
 * outstanding purchases and then starts a new one. The result reaches OnActivityResult, which
 * fulfils owned purchases through GameStoreManager. OnStop clears Products and disconnects.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Locations;
using Android.Views;
using Tellera.GameFramework.PlatformSpecific;
using Tellera.TelleraCore;
using Microsoft.Xna.Framework;

using Xamarin.InAppBilling;
using Result = Android.App.Result;

namespace Tellera.Droid
{
    [Activity(Label = "Tellera",
        MainLauncher = true,
        Icon = "@drawable/icon",
        Theme = "@style/Theme.Splash",
        AlwaysRetainTaskState = false,
        ScreenOrientation = Android.Content.PM.ScreenOrientation.SensorPortrait,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class MainActivity : AndroidGameActivity, ILocationListener
    {
        private InAppBillingServiceConnection _serviceConnection;

        private LocationManager _locMgr;

        /// <summary>
        /// Static handle to the running activity, set in OnCreate. The Android location manager and
        /// the billing setup reach this instance through it.
        /// </summary>
        public static MainActivity Invoke;
        /// <summary>
        /// Store products, replaced by GetInventory after each connection and cleared by
        /// CloseStoreConnection.
        /// </summary>
        public static IList<Product> Products;

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            // Invoke must be set before MainGame is built, because GameLocationManagerAndroid
            // reads MainActivity.Invoke in its field initializer.
            Invoke = this;
            Products = new List<Product>();
            _locMgr = GetSystemService(LocationService) as LocationManager;
            MainGame game = new MainGame();
            game.Run();

            // The game registers its Android view as a service, and that view becomes this
            // activity's content.
            SetContentView((View) game.Services.GetService(typeof (View)));
        }

        protected override void OnStop()
        {
            base.OnStop();
            CloseStoreConnection();
        }

        protected override void OnRestart()
        {
            base.OnRestart();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data)
        {
            // This assumes _serviceConnection exists, and only StartProductSetup creates it.
            _serviceConnection.BillingHandler.HandleActivityResult(requestCode, resultCode, data);
            // After the handler records the result, every owned in-app purchase is fulfilled, not
            // just the one from this request.
            UpdatePurchasedItems();
            base.OnActivityResult(requestCode, resultCode, data);
        }

        public void OnLocationChanged(Location location) { }
        public void OnProviderDisabled(string provider) { }
        public void OnProviderEnabled(string provider) { }
        public void OnStatusChanged(string provider, Availability status, Android.OS.Bundle extras) { }

        private void LoadPurchasedItems()
        {
            var items = _serviceConnection.BillingHandler.GetPurchases(ItemType.InAppProduct);
            foreach (var purchase in items)
            {
                // badge000 is left owned, while every other product, such as the gold packs, is
                // consumed so it can be bought again.
                if (purchase.ProductId == "badge000") continue;
                _serviceConnection.BillingHandler.ConsumePurchase(purchase);
            }
        }

        private void UpdatePurchasedItems()
        {
            var items = _serviceConnection.BillingHandler.GetPurchases(ItemType.InAppProduct);
            foreach (var purchase in items)
            {
                FufillOrder(purchase);
            }
        }

        private void FufillOrder(Purchase purchase)
        {
            var productId = purchase.ProductId;

            switch (productId)
            {
                // badge000 is fulfilled without being consumed, so it stays owned and is fulfilled
                // again on every later UpdatePurchasedItems call.
                case "badge000":
                {
                    GameStoreManager.FufillProduct(TelleraMainGame.Invoke, purchase.ProductId);
                    return;
                }
                default:
                {
                    // Other products are credited only when consuming succeeds; if consuming
                    // fails, nothing is granted.
                    if (_serviceConnection.BillingHandler.ConsumePurchase(purchase))
                    {
                        GameStoreManager.FufillProduct(TelleraMainGame.Invoke, purchase.ProductId);
                    }
                    return;
                }
            }

        }

        /// <summary>
        /// The OnConnected handler does not wait for this method, so LoadPurchasedItems may run
        /// while the query is still pending.
        /// </summary>
        private async void GetInventory()
        {

            Products.Clear();
            // Products is emptied first and then replaced by the query's result list, so it reads
            // as empty until the query finishes.
            Products = await _serviceConnection.BillingHandler.QueryInventoryAsync(new List<string>
            {
                "badge000",
                "100gold",
                "500gold",
                "1000gold",
            }, ItemType.InAppProduct);


            // Once the products are known, the game store refreshes its locked products.
            await TelleraMainGame.Invoke.GameStore.GetLockedProducts();
        }

        public bool IsNetworkEnabled()
        {
            // A provider counts as available only if it exists on the device and is enabled; a
            // missing provider gives false. The GPS and passive checks below follow the same rule.
            return (_locMgr.AllProviders.Contains(LocationManager.NetworkProvider)
                    && _locMgr.IsProviderEnabled(LocationManager.NetworkProvider));
        }

        public bool IsGpsEnabled()
        {
            return (_locMgr.AllProviders.Contains(LocationManager.GpsProvider)
                    && _locMgr.IsProviderEnabled(LocationManager.GpsProvider));
        }

        public bool IsPassiveEnabled()
        {
            return (_locMgr.AllProviders.Contains(LocationManager.PassiveProvider)
                    && _locMgr.IsProviderEnabled(LocationManager.PassiveProvider));
        }

        public void BuyProduct(Product product)
        {
            try
            {
                // Every owned purchase, badge000 included, is consumed before the new purchase
                // starts. LoadPurchasedItems does this differently, since it skips badge000.
                var items = _serviceConnection.BillingHandler.GetPurchases(ItemType.InAppProduct);
                foreach (var purchase in items)
                {
                    _serviceConnection.BillingHandler.ConsumePurchase(purchase);
                }

                _serviceConnection.BillingHandler.BuyProduct(product);
            }
            catch (Exception)
            {
            }
        }

        #region InApp Purchase Helpers

        public void OpenStoreConnection()
        {
            // A connection is built when none exists or the current one reports it is not
            // connected; otherwise the call does nothing.
            var connectionNeeded = false;
            if (_serviceConnection == null)
            {
                connectionNeeded = true;
            }
            else
            {
                if (!_serviceConnection.Connected)
                {
                    connectionNeeded = true;
                }
            }

            if (!connectionNeeded)
            {
                return;
            }

            StartProductSetup();
        }

        public void CloseStoreConnection()
        {
            // Products is cleared even when there is no connection to close.
            Products.Clear();
            if (_serviceConnection == null) return;
            if (_serviceConnection.Connected)
            {
                _serviceConnection.Disconnect();
            }
        }

        private void StartProductSetup()
        {
            //Create service connection and bind it
            try
            {
                // Each call builds a new connection that replaces any earlier one.
                _serviceConnection =
                        new InAppBillingServiceConnection(
                                Invoke, "YOUR_GOOGLE_PLAY_LICENSE_KEY");
                // The handler is attached before Connect so it is in place when the connection
                // completes.
                _serviceConnection.OnConnected += () =>
                {
                    GetInventory();
                    LoadPurchasedItems();
                };
                _serviceConnection.Connect();
            }
            catch
            {

            }
        }

        #endregion
    }
}

/*
 * An Android activity that asks for network-provider location updates while it is in the
 * foreground and stops them when paused. OnResume looks up the location manager and registers this
 * activity as the listener. If that provider is missing or turned off, it shows a long toast
 * instead. OnPause unregisters the listener. The listener callbacks are empty, so any fixes that
 * arrive are not used.
 */
using System;

using Android.App;
using Android.Widget;
using Android.OS;
using Android.Locations;

namespace Tellera.Droid
{
    [Activity(Label = "LocActivity")]
    public class LocationActivity : Activity, ILocationListener
    {
        private string tag = "MainActivity";
        private LocationManager locMgr;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
        }

        protected override void OnResume()
        {
            base.OnResume();

            locMgr = GetSystemService(LocationService) as LocationManager;

            var enabled = locMgr.AllProviders.Contains(LocationManager.NetworkProvider) && locMgr.IsProviderEnabled(LocationManager.NetworkProvider);

            if (enabled)
            {
                // Updates come at most every 2000 ms, and only after the device moves at least 1
                // metre.
                locMgr.RequestLocationUpdates(LocationManager.NetworkProvider, 2000, 1, this);
            }
            else
            {
                var text = "The Network Provider does not exist or is not enabled!";
                Toast.MakeText(this, text, ToastLength.Long).Show();
            }


        }

        protected override void OnPause()
        {
            base.OnPause();
            // RemoveUpdates runs even when OnResume skipped the request because the provider was
            // unavailable.
            locMgr.RemoveUpdates(this);
        }

        public void OnLocationChanged(Location location)
        {
        }

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, Availability status, Bundle extras)
        {
        }

    }
}

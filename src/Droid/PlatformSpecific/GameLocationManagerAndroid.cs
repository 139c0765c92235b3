/*
 * Gives the game device positions on Android through a Geolocator tied to the main activity.
 * GetPosition starts listening on first use, then waits up to TimeoutTime for one fix. It returns
 * latitude and longitude, or DefaultValue when the result is null or the request throws. Provider
 * availability checks go to MainActivity, and StopLocation ends listening.
 */
using System;
using System.Threading.Tasks;
using Tellera.GameFramework.PlatformSpecific;

namespace Tellera.Droid.PlatformSpecific
{
    class GameLocationManagerAndroid : GameLocationMananger
    {
        readonly Xamarin.Geolocation.Geolocator _locator = new Xamarin.Geolocation.Geolocator(MainActivity.Invoke)
        {
            DesiredAccuracy = GameLocationMananger.DesiredAccuracy
        };

        public override void SetupLocationServices() {}

        public override void StartLocation(){}

        public override void StopLocation()
        {
            _locator.StopListening();
        }

        public override bool IsGpsAvailable()
        {
            return MainActivity.Invoke.IsGpsEnabled();
        }

        public override bool IsNetworkAvailable()
        {
            return MainActivity.Invoke.IsNetworkEnabled();
        }

        public override async Task<Tuple<double, double>> GetPosition()
        {
            if (!_locator.IsListening)
            {
                // Listening uses a 30000 ms minimum interval and a 0 minimum distance, and it
                // stays on until StopLocation.
                _locator.StartListening(30000, 0, false);
            }
            try
            {
                var position = await _locator.GetPositionAsync(timeout: TimeoutTime);
                return position == null? DefaultValue: Tuple.Create(position.Latitude, position.Longitude);
            }
            catch
            {
                return DefaultValue;
            }
      
        }

    }
}

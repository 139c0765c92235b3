// Stand-in for the device's GPS (Xamarin.Geolocation): the position comes from the setting
// TELLERA_GPS="latitude,longitude"; with none set there is no fix.
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Geolocation
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class Geolocator
    {
        public Geolocator(Android.Content.Context context) { }

        public double DesiredAccuracy { get; set; }

        public bool IsListening { get; private set; }

        public void StartListening(int minTime, double minDistance, bool includeHeading)
        {
            IsListening = true;
        }

        public void StopListening()
        {
            IsListening = false;
        }

        /// <summary>
        /// The timeout is ignored and the answer comes at once, while the real geolocator waits for
        /// a fix.
        /// </summary>
        public Task<Position> GetPositionAsync(int timeout)
        {
            var setting = Environment.GetEnvironmentVariable("TELLERA_GPS");
            if (string.IsNullOrEmpty(setting))
                return Task.FromResult<Position>(null);
            var parts = setting.Split(',');
            return Task.FromResult(new Position
            {
                Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture)
            });
        }
    }
}

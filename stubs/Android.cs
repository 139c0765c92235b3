// Stand-in for the Android platform (Mono for Android): only the members the game calls. An
// activity's lifecycle is driven by the launcher in Launcher.cs, as Android drives it.
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Content.Context
    {
        protected virtual void OnCreate(OS.Bundle bundle) { }
        protected virtual void OnStop() { }
        protected virtual void OnRestart() { }
        protected virtual void OnPause() { }
        protected virtual void OnResume() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Content.Intent data) { }

        /// <summary>
        /// Does nothing here, while Android's SetContentView puts the view on screen.
        /// </summary>
        public void SetContentView(Views.View view) { }

        // What the Android host calls on the activity.
        public void PerformCreate(OS.Bundle bundle) => OnCreate(bundle);
        public void PerformPause() => OnPause();
        public void PerformStop() => OnStop();
        public void PerformActivityResult(int requestCode, Result resultCode, Content.Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    public static class Application
    {
        public static Content.Context Context { get; } = new Content.Context();
    }
}

namespace Android.Content
{
    public class Intent { }

    public class Context
    {
        public const string LocationService = "location";

        public Res.AssetManager Assets { get; } = new Res.AssetManager();

        public object GetSystemService(string name)
        {
            // Any name but the location service gives null in this stub, unlike Android, which
            // also returns its other system services.
            return name == LocationService ? new Locations.LocationManager() : null;
        }
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The app's Assets folder, which the build copies beside the program.
    /// </summary>
    public class AssetManager
    {
        public Stream Open(string fileName)
        {
            return File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Assets", fileName));
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        SensorPortrait
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 1,
        Keyboard = 2,
        KeyboardHidden = 4,
        ScreenSize = 8
    }
}

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Views
{
    public class View { }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short,
        Long
    }

    /// <summary>
    /// Shows its text on the console.
    /// </summary>
    public class Toast
    {
        private readonly string _text;

        private Toast(string text)
        {
            _text = text;
        }

        /// <summary>
        /// The context and duration are ignored here, while on Android the duration sets how long
        /// the toast stays up.
        /// </summary>
        public static Toast MakeText(Content.Context context, string text, ToastLength duration)
        {
            return new Toast(text);
        }

        public void Show()
        {
            Console.WriteLine(_text);
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Android.Locations
{
    public enum Availability
    {
        OutOfService,
        TemporarilyUnavailable,
        Available
    }

    public class Location { }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, OS.Bundle extras);
    }

    /// <summary>
    /// Every provider is on, unless the setting TELLERA_LOCATION_OFF=1 turns them all off.
    /// </summary>
    public class LocationManager
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        public const string PassiveProvider = "passive";

        public IList<string> AllProviders { get; } = new List<string> { GpsProvider, NetworkProvider, PassiveProvider };

        public bool IsProviderEnabled(string provider)
        {
            return AllProviders.Contains(provider) && Environment.GetEnvironmentVariable("TELLERA_LOCATION_OFF") != "1";
        }

        /// <summary>
        /// Does nothing here, so no listener ever gets a location, unlike Android, which calls the
        /// listener with updates.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener) { }

        public void RemoveUpdates(ILocationListener listener) { }
    }
}

namespace Java.Lang
{
    public class Thread
    {
        private readonly System.Threading.Thread _thread;

        public Thread(Action action)
        {
            _thread = new System.Threading.Thread(() => action()) { IsBackground = true };
        }

        public void Start()
        {
            _thread.Start();
        }
    }
}

using System;
using System.Globalization;

namespace Tellera.GameFramework.PlatformSpecific
{
    /// <summary>
    /// Base settings store that keeps nothing: platform subclasses override the string
    /// SetValue/GetValue, and every typed overload funnels through those two.
    /// </summary>
    public class GameSettingsManager
    {
        internal static GameHost Game;

        public virtual void SetValue (string settingName, string value)
        {
            
        }

        public void SetValue(string settingName, int value)
        {
            // Invariant culture keeps the stored text parseable whatever the device locale is.
            SetValue(settingName, value.ToString(CultureInfo.InvariantCulture));
        }
        public void SetValue(string settingName, float value)
        {
            SetValue(settingName, value.ToString(CultureInfo.InvariantCulture));
        }
        public void SetValue(string settingName, bool value)
        {
            // Stored as "True"/"False", which bool.Parse in the matching getter reads back.
            SetValue(settingName, value.ToString());
        }

        public void SetValue(string settingName, DateTime value)
        {
            // No zone marker is written, so a UTC time and a local time are saved as the same
            // text. Invariant culture keeps the text the same whatever the device locale is.
            SetValue(settingName, value.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));
        }




        public virtual string GetValue(string settingName, string defaultValue)
        {
            return defaultValue;
        }

        public int GetValue(string settingName, int defaultValue)
        {
            // int.Parse uses the current culture while the default was written invariantly; a
            // stored non-numeric value throws rather than falling back to the default.
            return int.Parse(GetValue(settingName, defaultValue.ToString(CultureInfo.InvariantCulture)));
        }
        public float GetValue(string settingName, float defaultValue)
        {
            return float.Parse(GetValue(settingName, defaultValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
        }
        public bool GetValue(string settingName, bool defaultValue)
        {
            // Throws FormatException if the stored text is anything other than true/false in some
            // casing.
            return bool.Parse(GetValue(settingName, defaultValue.ToString()));
        }

        public DateTime GetValue(string settingName, DateTime defaultValue)
        {
            // Parsed with the invariant culture and no DateTimeStyles, so the result's Kind is
            // Unspecified.
            return DateTime.Parse(GetValue(settingName, defaultValue.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
        }







        public virtual void ClearValues()
        {
            
        }

        public virtual void DeleteValue(string settingName)
        {
        }
    }
}

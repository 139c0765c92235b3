/*
 * Keeps setting names and values in a dictionary that is filled once from an XML file in isolated
 * storage and rewritten in full after each change. The constructor reads every setting element
 * into the dictionary. SetValue, DeleteValue and ClearValues change the dictionary and then call
 * Store, which rebuilds the whole document from it. GetValue reads only the dictionary and never
 * opens the file.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Xml.Linq;
using Tellera.GameFramework.PlatformSpecific;

namespace Tellera.Droid.PlatformSpecific
{
    /// <summary>
    /// Keeps the settings in the app's isolated storage, beside the saves, so they hold across
    /// runs. Every change is written at once.
    /// </summary>
    internal class GameSettingsManagerAndroid : GameSettingsManager
    {
        private const string SettingsFileName = "Settings.xml";
        private readonly IsolatedStorageFile _isoStore = IsolatedStorageFile.GetUserStoreForApplication();
        private readonly Dictionary<string, string> _settings;

        public GameSettingsManagerAndroid()
        {
            _settings = new Dictionary<string, string>();
            if (!_isoStore.FileExists(SettingsFileName))
                return;
            using (var stream = new IsolatedStorageFileStream(SettingsFileName, FileMode.Open, _isoStore))
            {
                // The indexer is used rather than Add, so a later element with the same name
                // attribute overwrites an earlier one instead of throwing.
                foreach (var setting in XDocument.Load(stream).Root.Elements("setting"))
                    _settings[setting.Attribute("name").Value] = setting.Value;
            }
        }

        private void Store()
        {
            var document = new XDocument(new XElement("settings",
                _settings.Select(setting => new XElement("setting", new XAttribute("name", setting.Key), setting.Value))));
            // FileMode.Create truncates any existing file, so the file always holds exactly the
            // dictionary's current entries, or no entries at all after ClearValues.
            using (var stream = new IsolatedStorageFileStream(SettingsFileName, FileMode.Create, _isoStore))
            {
                document.Save(stream);
            }
        }

        public override void SetValue(string settingName, string value)
        {
            _settings[settingName] = value;
            Store();
        }

        public override string GetValue(string settingName, string defaultValue)
        {
            string value;
            return _settings.TryGetValue(settingName, out value) ? value : defaultValue;
        }

        public override void ClearValues()
        {
            _settings.Clear();
            Store();
        }

        public override void DeleteValue(string settingName)
        {
            _settings.Remove(settingName);
            Store();
        }
    }
}

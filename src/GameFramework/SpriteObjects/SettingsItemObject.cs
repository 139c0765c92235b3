/*
 * Cycles one setting through a fixed array of values, shows it as its title and value, and writes
 * each new choice to the host's settings manager at once. The starting value is read from the
 * settings and falls back to the default.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.GameFramework.SpriteObjects
{
    /// <summary>
    /// A "title: value" line for one setting; each selection moves to the next of its values and
    /// stores it in the game's settings.
    /// </summary>
    public class SettingsItemObject : TextObject
    {
        private readonly string _settingName;
        private readonly string _title;
        private readonly string[] _values;

        public SettingsItemObject(GameHost game, SpriteFont font, Vector2 position, float scale, string settingName, string title, string defaultValue, string[] values)
            : base(game, font, position, title, TextAlignment.Near, TextAlignment.Center, new Vector2(scale))
        {
            _settingName = settingName;
            _title = title;
            _values = values;
            ShowValue(CurrentGame.GameSettings.GetValue(settingName, defaultValue));
        }

        public string SelectedValue { get; private set; }

        private void ShowValue(string value)
        {
            SelectedValue = value;
            Text = string.Format("{0}: {1}", _title, value);
        }

        public void SelectNextValue()
        {
            // A stored value that is not in the array gives index -1, so the cycle restarts at the
            // first value. From the last value, (index + 1) % Length wraps round to 0.
            var index = Array.IndexOf(_values, SelectedValue);
            ShowValue(_values[(index + 1) % _values.Length]);
            CurrentGame.GameSettings.SetValue(_settingName, SelectedValue);
        }
    }
}

/*
 * Collects scanner settings in two separate groups. Each group maps a setting key to an int, bool
 * or string value and exposes the map read-only.
 */
using System.Collections.Generic;

using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Scanner
{
    public class ScannerPreferences
    {
        public ScannerPreference Symbol { get; } = new ScannerPreference();

        public ScannerPreference Intermec { get; } = new ScannerPreference();
    }

    public class ScannerPreference
    {
        private readonly Dictionary<string, Either<int, bool, string>> _preferences = new Dictionary<string, Either<int, bool, string>>();

        public IReadOnlyDictionary<string, Either<int, bool, string>> Preferences => _preferences;

        public void AddSetting(string key, Either<int, bool, string> value)
        {
            // Dictionary.Add throws ArgumentException if the key already exists, so each key can
            // be added only once per group.
            _preferences.Add(key, value);
        }
    }
}

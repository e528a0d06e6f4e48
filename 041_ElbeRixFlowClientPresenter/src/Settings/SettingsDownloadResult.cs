/*
 * Bundles downloaded administrator settings and scanner settings with the time they were last
 * updated.
 */
using System;
using System.Linq;
using ElbeRix.Framework.Util;


namespace ElbeRix.Flow.Client.Presenter.Settings
{
  
    public class SettingsDownloadResult(
        ISettings<AdministratorSettings> settings,
        Scanner.ScannerSettings scannerSettings,
        DateTimeOffset lastUpdated
    )
    {
        public ISettings<AdministratorSettings> Settings { get; } = settings;

        public Scanner.ScannerSettings ScannerSettings { get; } = scannerSettings;

        public DateTimeOffset LastUpdated { get; } = lastUpdated;

        /// <summary>
        /// True if at least one administrator setting has a value or either scanner has
        /// preferences, so an all-Empty download with no preferences gives false.
        /// </summary>
        public bool Any() =>
            Settings.ToEnumerable().Any(p => p.Value.IsSome())
            || ScannerSettings.Intermec.Preferences.Any()
            || ScannerSettings.Symbol.Preferences.Any();
    }
}

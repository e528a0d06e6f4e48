/*
 * Runs one preferences update for a single server. It downloads the preferences and, on success,
 * writes each administrator preference under its local key, records which of those keys are locked
 * for this server id, and passes the scanner settings to the external scanner. A failed download
 * writes nothing and is mapped to an update result instead. The mapping from preferences to keys
 * is the fixed list in Pairs.
 */
using ElbeRix.Flow.Client.Presenter.Scanner;

namespace ElbeRix.Flow.Client.Presenter.Preferences
{
    /// <summary>
    /// Writes the preferences the server's administrator set into the local store, hands the
    /// scanner settings to the scanner and records which preferences the administrator locked.
    /// </summary>
    public class PreferencesUpdater : IPreferencesUpdater
    {
        private readonly IPreferencesDownloader _downloader;
        private readonly IPreferenceKeyCollection _keys;
        private readonly IPreferencesStore _store;
        private readonly IExternalScanner _externalScanner;
        private readonly string _serverId;
        /// <summary>
        /// Receives the locked keys under the same server id passed in the constructor.
        /// </summary>
        private readonly ILockedPreferencesWriter _lockedPreferencesWriter;

        public PreferencesUpdater(IPreferencesDownloader downloader, IPreferenceKeyCollection keys,
            IPreferencesStore store, IExternalScanner externalScanner, string serverId,
            ILockedPreferencesWriter lockedPreferencesWriter)
        {
            _downloader = downloader;
            _keys = keys;
            _store = store;
            _externalScanner = externalScanner;
            _serverId = serverId;
            _lockedPreferencesWriter = lockedPreferencesWriter;
        }

        /// <summary>
        /// Only a thrown exception escapes; download failures arrive as values and are mapped, not
        /// thrown. An exception from a preference write or the scanner is not caught here.
        /// </summary>
        public async Task<PreferencesUpdateResult> Update()
        {
            var download = await _downloader.Download();
            return download.Match(
                result =>
                {
                    // Materialized once because the pairs are read twice, for writing and for the
                    // locked keys, and Pairs is a lazy iterator.
                    var preferences = Pairs(result.Preferences).ToList();
                    // Every pair is written, locked or not; locking only adds the key to the list
                    // below.
                    preferences.ForEach(p => p.Preference.Write(p.Key, _store));
                    // The list replaces whatever the writer holds for this server, and it may be
                    // empty when nothing is locked.
                    _lockedPreferencesWriter.SetLockedPreferenceKeys(_serverId,
                        preferences.Where(p => p.Preference.Locked).Select(p => p.Key).ToList());
                    // Scanner settings are applied last, after all preferences and locks have been
                    // stored.
                    _externalScanner.SetSettings(result.Scanners);
                    return PreferencesUpdateResult.Updated;
                },
                failure => failure switch
                {
                    PreferencesDownloadFailure.NothingFound => PreferencesUpdateResult.NotFound,
                    PreferencesDownloadFailure.DownloadFailed => PreferencesUpdateResult.NotUpdated,
                    _ => PreferencesUpdateResult.Error
                });
        }

        /// <summary>
        /// Yields the 19 administrator preferences, each paired with its local key, in a fixed
        /// order; a new preference needs a line here or it is never written or locked.
        /// </summary>
        private IEnumerable<(string Key, AdministratorPreference Preference)> Pairs(IPreferences<AdministratorPreference> p)
        {
            yield return (_keys.LanguageKey, p.LanguageCode);
            yield return (_keys.SuffixKey, p.Suffix);
            yield return (_keys.AutoReloadKey, p.ReloadMenuAutomatically);
            yield return (_keys.KeyboardCompatibilityKey, p.KeyboardCompatibility);
            yield return (_keys.KeepAliveKey, p.KeepAlive);
            yield return (_keys.ErrorVibrateKey, p.ErrorVibrate);
            yield return (_keys.ErrorSoundKey, p.ErrorSound);
            yield return (_keys.CheckpointSoundKey, p.CheckpointSound);
            yield return (_keys.CameraGpsPositionKey, p.CameraGpsPosition);
            yield return (_keys.ShowWorkflowAnimationsKey, p.ShowWorkflowAnimations);
            yield return (_keys.AutoFocusInputFieldKey, p.AutoFocusInputField);
            yield return (_keys.StaticTextFocusableKey, p.StaticTextFocusable);
            yield return (_keys.FullscreenModeKey, p.FullscreenMode);
            yield return (_keys.UserStepExpandedPerDefaultKey, p.UserStepExpandedPerDefault);
            yield return (_keys.PerformanceMeasurementModeKey, p.PerformanceMeasurementMode);
            yield return (_keys.NumberOfGridRowsKey, p.NumberOfGridRows);
            yield return (_keys.WedgeListenerModeKey, p.WedgeListenerMode);
            yield return (_keys.ScrollBarSizeKey, p.ScrollBarSize);
            yield return (_keys.MachineStepConnectionTimeoutKey, p.MachineStepConnectionTimeout);
        }
    }
}

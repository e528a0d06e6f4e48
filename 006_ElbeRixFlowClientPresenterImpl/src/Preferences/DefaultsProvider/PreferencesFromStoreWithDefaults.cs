/*
 * Reads each preference from a key-value store under the key the key collection names for it, and
 * falls back to the injected defaults when the store has nothing. Each property looks up the store
 * again on every access. A separate class keeps, per server id, a list of preference keys
 * serialized into one string. Reading that list turns a missing or unreadable entry into an empty
 * list, while writing replaces the whole list.
 */
using ElbeRix.Flow.Client.Presenter.Preferences;

namespace ElbeRix.Flow.Client.Presenter.Impl.Preferences.DefaultsProvider
{
    /// <summary>
    /// The preferences in the store under their keys, each falling back to its default when the
    /// store holds none.
    /// </summary>
    public class PreferencesFromStoreWithDefaults(IPreferencesStore store, IPreferences defaults, IPreferenceKeyCollection keys) : IPreferences
    {
        /// <summary>
        /// Nothing is cached here, so a value put into the store after construction shows on the
        /// next read.
        /// </summary>
        public string LanguageCode => store.GetString(keys.LanguageKey).Otherwise(defaults.LanguageCode);
        public string Suffix => store.GetString(keys.SuffixKey).Otherwise(defaults.Suffix);
        public bool ReloadMenuAutomatically => store.GetBool(keys.AutoReloadKey).Otherwise(defaults.ReloadMenuAutomatically);
        public bool KeyboardCompatibility => store.GetBool(keys.KeyboardCompatibilityKey).Otherwise(defaults.KeyboardCompatibility);
        public bool KeepAlive => store.GetBool(keys.KeepAliveKey).Otherwise(defaults.KeepAlive);
        public bool ErrorVibrate => store.GetBool(keys.ErrorVibrateKey).Otherwise(defaults.ErrorVibrate);
        public bool ErrorSound => store.GetBool(keys.ErrorSoundKey).Otherwise(defaults.ErrorSound);
        public bool CheckpointSound => store.GetBool(keys.CheckpointSoundKey).Otherwise(defaults.CheckpointSound);
        public bool CameraGpsPosition => store.GetBool(keys.CameraGpsPositionKey).Otherwise(defaults.CameraGpsPosition);
        public bool ShowWorkflowAnimations => store.GetBool(keys.ShowWorkflowAnimationsKey).Otherwise(defaults.ShowWorkflowAnimations);
        public bool AutoFocusInputField => store.GetBool(keys.AutoFocusInputFieldKey).Otherwise(defaults.AutoFocusInputField);
        public bool StaticTextFocusable => store.GetBool(keys.StaticTextFocusableKey).Otherwise(defaults.StaticTextFocusable);
        public bool FullscreenMode => store.GetBool(keys.FullscreenModeKey).Otherwise(defaults.FullscreenMode);
        public bool UserStepExpandedPerDefault => store.GetBool(keys.UserStepExpandedPerDefaultKey).Otherwise(defaults.UserStepExpandedPerDefault);
        public bool PerformanceMeasurementMode => store.GetBool(keys.PerformanceMeasurementModeKey).Otherwise(defaults.PerformanceMeasurementMode);
        /// <summary>
        /// Stored integers come back as stored, with no range check, so a stored 0 or a negative
        /// row count is returned unchanged. The default is used only when the key is absent.
        /// </summary>
        public int NumberOfGridRows => store.GetInt(keys.NumberOfGridRowsKey).Otherwise(defaults.NumberOfGridRows);
        public int WedgeListenerMode => store.GetInt(keys.WedgeListenerModeKey).Otherwise(defaults.WedgeListenerMode);
        public int ScrollBarSize => store.GetInt(keys.ScrollBarSizeKey).Otherwise(defaults.ScrollBarSize);
        public int MachineStepConnectionTimeout => store.GetInt(keys.MachineStepConnectionTimeoutKey).Otherwise(defaults.MachineStepConnectionTimeout);
    }

    /// <summary>The store keys of the preferences, in the order a client names them.</summary>
    public record PreferenceKeyCollection(string LanguageKey, string AutoReloadKey, string KeyboardCompatibilityKey, string KeepAliveKey,
        string ErrorVibrateKey, string ErrorSoundKey, string CameraGpsPositionKey, string ShowWorkflowAnimationsKey, string AutoFocusInputFieldKey,
        string StaticTextFocusableKey, string FullscreenModeKey, string NumberOfGridRowsKey, string SuffixKey, string WedgeListenerModeKey,
        string UserStepExpandedPerDefaultKey, string CheckpointSoundKey, string ScrollBarSizeKey, string PerformanceMeasurementModeKey,
        string MachineStepConnectionTimeoutKey) : IPreferenceKeyCollection;

    /// <summary>
    /// The preference keys the server's administrator locked, kept per server in the store as a
    /// serialized list.
    /// </summary>
    public class LockedPreferencesFromStore(IPreferencesStore store, ElbeRix.Framework.Serialization.ISerializer serializer,
        IExceptionCaughtLogger logger) : ILockedPreferencesReader, ILockedPreferencesWriter
    {
        /// <summary>
        /// The key joins a fixed prefix and the server id; server "abc" gives
        /// "LockedPreferences_abc". Each server therefore has its own entry.
        /// </summary>
        private static string Key(string serverId) => "LockedPreferences_" + serverId;

        public IEnumerable<string> GetLockedKeys(string serverId)
        {
            try
            {
                // With no stored string, Otherwise supplies an empty list. A stored string is
                // deserialized as a list of strings.
                return store.GetString(Key(serverId)).Select(s => serializer.Deserialize<List<string>>(new StringReader(s))).Otherwise(new List<string>());
            }
            catch (Exception e)
            {
                // Any exception from the store or the deserializer is logged, and the caller gets
                // an empty list instead of an error.
                logger.Caught(e);
                return new List<string>();
            }
        }

        public void SetLockedPreferenceKeys(string serverId, IEnumerable<string> preferencesKeys)
        {
            // The keys are written as a List<string>, the type GetLockedKeys deserializes. Each
            // call replaces the server's stored list instead of merging into it, and errors here
            // are not caught.
            var writer = new StringWriter();
            serializer.Serialize(preferencesKeys.ToList(), writer);
            store.PutString(Key(serverId), writer.ToString());
        }
    }
}

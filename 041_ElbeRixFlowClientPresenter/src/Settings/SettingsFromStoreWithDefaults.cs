/*
 * Reads each setting from a settings store by its key, falling back to the matching default when
 * the store has no value for it. Every property asks the store again on each access with nothing
 * cached, so values written to the store later are seen at once. The constructor hands this object
 * and the store to a SettingsWriter built from the same keys.
 */
using ElbeRix.Framework.Util;


namespace ElbeRix.Flow.Client.Presenter.Settings
{
    public class SettingsFromStoreWithDefaults : ISettings
    {
        private readonly ISettingsStore _store;

        private readonly ISettings _defaults;

        private readonly ISettingsKeyCollection _keys;

        public SettingsFromStoreWithDefaults(ISettingsStore store, 
                                             ISettings defaults, 
                                             ISettingsKeyCollection keys)
        {
            // These assignments must come before the write below, because the properties that the
            // writer is given through this object read all three fields.
            _store = store;
            _defaults = defaults;
            _keys = keys;

            // Executes initial write in the store to make sure all keys have values
            var setWriter = new SettingsWriter(keys);
            setWriter.Write(this, store);
        }

        /// <summary>
        /// For example, if the store holds no string under LanguageKey, this returns the default's
        /// LanguageCode, which for DefaultSettings is the device language passed to its
        /// constructor.
        /// </summary>
        public string LanguageCode => _store.GetString(_keys.LanguageKey).Otherwise(() => _defaults.LanguageCode);

        public bool ReloadApplicationsAutomatically =>
            _store.GetBool(_keys.AutoReloadKey).Otherwise(() => _defaults.ReloadApplicationsAutomatically);

        public bool KeyboardCompatibility =>
            _store.GetBool(_keys.KeyboardCompatibilityKey).Otherwise(() => _defaults.KeyboardCompatibility);

        public bool KeepAlive => _store.GetBool(_keys.KeepAliveKey).Otherwise(() => _defaults.KeepAlive);

        public bool ErrorVibrate => _store.GetBool(_keys.ErrorVibrateKey).Otherwise(() => _defaults.ErrorVibrate);

        public bool ErrorSound => _store.GetBool(_keys.ErrorSoundKey).Otherwise(() => _defaults.ErrorSound);

        public bool CheckpointSound =>
            _store.GetBool(_keys.CheckpointSoundKey).Otherwise(() => _defaults.CheckpointSound);

        public bool DiagnosticEnabled =>
            _store.GetBool(_keys.DiagnosticEnabledKey).Otherwise(() => _defaults.DiagnosticEnabled);

        public bool CameraGpsPosition =>
            _store.GetBool(_keys.CameraGpsPositionKey).Otherwise(() => _defaults.CameraGpsPosition);

        public bool ShowWorkflowAnimations =>
            _store.GetBool(_keys.ShowWorkflowAnimationsKey).Otherwise(() => _defaults.ShowWorkflowAnimations);

        public bool AutoFocusInputField =>
            _store.GetBool(_keys.AutoFocusInputFieldKey).Otherwise(() => _defaults.AutoFocusInputField);

        public bool StaticTextFocusable =>
            _store.GetBool(_keys.StaticTextFocusableKey).Otherwise(() => _defaults.StaticTextFocusable);

        public bool FullscreenMode => _store.GetBool(_keys.FullscreenModeKey).Otherwise(() => _defaults.FullscreenMode);

        public int NumberOfGridRows =>
            _store.GetInt(_keys.NumberOfGridRowsKey).Otherwise(() => _defaults.NumberOfGridRows);

        public string Suffix => _store.GetString(_keys.SuffixKey).Otherwise(() => _defaults.Suffix);

        public int WedgeListenerMode => _store.GetInt(_keys.WedgeListenerModeKey).Otherwise(() => _defaults.WedgeListenerMode);

        /// <summary>
        /// The key comes from the collection's Theme member, not from a member ending in Key.
        /// </summary>
        public string Theme => _store.GetString(_keys.Theme).Otherwise(() => _defaults.Theme); 

        public bool UserStepExpandedPerDefault =>
            _store.GetBool(_keys.UserStepExpandedPerDefaultKey).Otherwise(() => _defaults.UserStepExpandedPerDefault);
    }
}

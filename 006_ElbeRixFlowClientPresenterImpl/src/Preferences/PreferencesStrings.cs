/*
 * Maps each label the settings screen asks for onto one translation property. The four separator
 * characters are fixed strings and are not translated.
 */
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Preferences
{
    /// <summary>
    /// Settings-screen labels from the shared translations; each read returns the current
    /// translation. The separator characters offered for scanner pre/suffixes are shown as the
    /// characters themselves, and "not connected" reads the scanner's disconnected text.
    /// </summary>
    public class PreferencesStrings : IPreferencesStrings
    {
        private readonly Translations _t;

        /// <summary>
        /// The translations object is kept as given and is not checked for null.
        /// </summary>
        public PreferencesStrings(Translations translations)
        {
            _t = translations;
        }

        public string Settings => _t.Settings;
        public string DoneText => _t.Done;
        public string ShouldUpdateAutomaticallyShortText => _t.ShouldUpdateAutomaticallyShort;
        public string ShouldUpdateAutomaticallyText => _t.ShouldUpdateAutomatically;
        public string LanguageSettingsText => _t.LanguageSettings;
        public string WorkflowSettingsText => _t.WorkflowSettings;
        public string LanguageText => _t.Language;
        public string KeyboardCompatibilityText => _t.KeyboardCompatibility;
        public string KeyboardCompatibilityDescText => _t.KeyboardCompatibilityDesc;
        public string DeviceSettingsText => _t.DeviceSettings;
        public string ShowWorkflowAnimationsText => _t.ShowWorkflowAnimations;
        /// <summary>
        /// The camera GPS label reads the translation named GPSPositionInCameraSetting; the names
        /// differ in word order.
        /// </summary>
        public string CameraGpsPositionText => _t.GPSPositionInCameraSetting;
        public string SoundOnErrorText => _t.SoundOnErrorSetting;
        public string SoundOnCheckpointText => _t.SoundOnCheckpointSetting;
        public string VibrationOnErrorText => _t.VibrationOnErrorSetting;
        public string KeepAliveConnectionText => _t.KeepAliveConnectionSetting;
        /// <summary>
        /// The input-field label reads the translation's Title entry, while its description reads
        /// the matching Desc entry.
        /// </summary>
        public string AutoFocusInputFieldText => _t.AutoFocusInputFieldTitle;
        public string AutoFocusInputFieldDesc => _t.AutoFocusInputFieldDesc;
        public string StaticTextFocusableText => _t.StaticTextFocusableText;
        public string StaticTextFocusableDescText => _t.StaticTextFocusableDescText;
        public string ScannerSettingsText => _t.ScannerSettings;
        /// <summary>
        /// The grid section heading reads GridSettingsName, not a Text-suffixed entry like its
        /// neighbours.
        /// </summary>
        public string GridSettingsText => _t.GridSettingsName;
        public string GridRowsPerPageText => _t.GridRowsPerPageText;
        public string ScannerListenerText => _t.ScannerListenerText;
        public string BarcodePreSuffixText => _t.BarcodePreSuffixText;
        public string AreYouSure => _t.AreYouSure;
        public string Yes => _t.Yes;
        public string No => _t.No;
        /// <summary>
        /// These three labels name the scanner listener modes; the default mode is the one shown by
        /// NoneListenerModeText.
        /// </summary>
        public string EnterListenerModeText => _t.EnterListenerModeText;
        public string PreSuffixListenerModeText => _t.PreSuffixListenerModeText;
        public string NoneListenerModeText => _t.NoneListenerModeText;
        public string FullscreenModeText => _t.FullscreenModeText;
        public string UserStepExpandedPerDefaultText => _t.UserStepExpandedPerDefaultText;
        public string UserStepExpandedPerDefaultDescText => _t.UserStepExpandedPerDefaultDescText;
        /// <summary>
        /// Separator characters are shown as the characters themselves, so they look the same in
        /// every language.
        /// </summary>
        public string CommaCharacter => ",";
        /// <summary>
        /// This matches the default barcode suffix ";" that DefaultPreferences supplies.
        /// </summary>
        public string SemicolonCharacter => ";";
        public string PipeCharacter => "|";
        /// <summary>
        /// The curly-bracket option is a single string of the two brackets with a space between
        /// them.
        /// </summary>
        public string CurlyBracketCharacter => "{ }";
        /// <summary>
        /// Clear, like Yes and No, reuses a general translation shared with other screens.
        /// </summary>
        public string Clear => _t.Clear;
        public string ScrollBarSizeText => _t.ScrollBarSizeText;
        public string ExternalScanners => _t.ExternalScanners;
        public string ZebraScanner => _t.ZebraScanner;
        public string NotConnected => _t.DisconnectedFromBluetoothScanner;
        public string Connected => _t.Connected;
        public string PerformanceMeasurementModeText => _t.PerformanceMeasurementModeText;
        public string PerformanceMeasurementModeDescText => _t.PerformanceMeasurementModeDescText;
        /// <summary>
        /// The connector timeout label and its description read their own translation entries.
        /// </summary>
        public string ConnectorHttpRequestTimeoutText => _t.ConnectorHttpRequestTimeoutText;
        public string ConnectorHttpRequestTimeoutDescText => _t.ConnectorHttpRequestTimeoutDescText;
    }
}

/*
 * Display texts for the settings screen: section headings, setting labels with matching
 * description texts, confirmation words, listener mode names, separator character names and
 * external scanner status.
 */
namespace ElbeRix.Flow.Client.Presenter.Preferences
{
    public interface IPreferencesStrings
    {
        string Settings { get; }
        string DoneText { get; }
        /// <summary>
        /// A short and a long text for the same automatic update setting.
        /// </summary>
        string ShouldUpdateAutomaticallyShortText { get; }
        string ShouldUpdateAutomaticallyText { get; }
        string LanguageSettingsText { get; }
        string WorkflowSettingsText { get; }
        string LanguageText { get; }
        string KeyboardCompatibilityText { get; }
        string KeyboardCompatibilityDescText { get; }
        string DeviceSettingsText { get; }
        string ShowWorkflowAnimationsText { get; }
        string CameraGpsPositionText { get; }
        string SoundOnErrorText { get; }
        string SoundOnCheckpointText { get; }
        string VibrationOnErrorText { get; }
        string KeepAliveConnectionText { get; }
        string AutoFocusInputFieldText { get; }
        string AutoFocusInputFieldDesc { get; }
        string StaticTextFocusableText { get; }
        string StaticTextFocusableDescText { get; }
        string ScannerSettingsText { get; }
        string GridSettingsText { get; }
        string GridRowsPerPageText { get; }
        string ScannerListenerText { get; }
        string BarcodePreSuffixText { get; }
        string AreYouSure { get; }
        string Yes { get; }
        string No { get; }
        /// <summary>
        /// Three labels named after the three ScannerWedgeListenerMode members Enter, PreSuffix and
        /// None.
        /// </summary>
        string EnterListenerModeText { get; }
        string PreSuffixListenerModeText { get; }
        string NoneListenerModeText { get; }
        string FullscreenModeText { get; }
        string UserStepExpandedPerDefaultText { get; }
        string UserStepExpandedPerDefaultDescText { get; }
        /// <summary>
        /// Names for four separator characters.
        /// </summary>
        string CommaCharacter { get; }
        string SemicolonCharacter { get; }
        string PipeCharacter { get; }
        string CurlyBracketCharacter { get; }
        string Clear { get; }
        string ScrollBarSizeText { get; }
        /// <summary>
        /// Heading for external scanners, one scanner name and its connected or not connected
        /// status.
        /// </summary>
        string ExternalScanners { get; }
        string ZebraScanner { get; }
        string NotConnected { get; }
        string Connected { get; }
        string PerformanceMeasurementModeText { get; }
        string PerformanceMeasurementModeDescText { get; }
        /// <summary>
        /// Label and description pair, following the Text and DescText naming used above.
        /// </summary>
        string ConnectorHttpRequestTimeoutText { get; }
        string ConnectorHttpRequestTimeoutDescText { get; }
    }
}

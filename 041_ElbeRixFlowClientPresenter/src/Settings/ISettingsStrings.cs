/*
 * Localized texts for the settings screen. Most settings have a label, and several add a separate
 * description text ending in Desc or DescText. Heading texts group them into application, device,
 * scanner, grid, language, local storage and diagnostic sections, with version texts near the end.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Settings;

public interface ISettingsStrings : IStrings
{    
    string Settings { get; }
    string KeyboardShortcuts { get; }
    string DiagnosticSettings { get; }
    string EnableDiagnosticPanel { get; }
    string LocalStorageSettings { get; }
    string LocalStorageText { get; }
    string ClearLocalStorage { get; }
    string ProfileText { get; }
    string DoneText { get; }
    string ShouldUpdateAutomaticallyShortText { get; }
    string ShouldUpdateAutomaticallyText { get; }
    string LanguageSettingsText { get; }
    string ApplicationSettingsText { get; }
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
    string GridRowsPerPageDesc { get; }
    string ScannerListenerText { get; }
    string BarcodePreSuffixText { get; }
    string AreYouSure { get; }
    string Yes { get; }
    string No { get; }
    /// <summary>
    /// These three listener-mode labels share names with the Enter, PreSuffix and None values of
    /// ScannerWedgeListenerMode.
    /// </summary>
    string EnterListenerModeText { get; }
    string PreSuffixListenerModeText { get; }
    string NoneListenerModeText { get; }
    string FullscreenModeText { get; }
    string UserStepExpandedPerDefaultText { get; }
    string UserStepExpandedPerDefaultDescText { get; }
    /// <summary>
    /// Names of separator characters, kept among the localized strings.
    /// </summary>
    string CommaCharacter { get; }
    string SemicolonCharacter { get; }
    string PipeCharacter { get; }
    string Clear { get; }
    string VersionInfo { get; }
    string ClearDescriptionExpand { get; }
    string ClearDescriptionGrid { get;  }
    string ThemeText { get; }
    /// <summary>
    /// Theme choice labels; the Theme value in ISettings is a string, not an enum.
    /// </summary>
    string DarkModeText { get; }
    string LightModeText { get; }
    string SystemDefaultText { get; }
    string BrowserDefaultText { get; }
    /// <summary>
    /// Texts for the external scanner section and its connected or not-connected state.
    /// </summary>
    string ExternalScanners { get; }
    string Connected { get; }
    string NotConnected { get; }
    string ZebraScanner { get; }
    string Version { get; }
    string FlowScriptVersion { get; }
}

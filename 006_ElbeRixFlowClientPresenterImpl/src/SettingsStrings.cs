/*
 * Provides the texts of the settings screens by passing each property through to the matching
 * entry in the injected Translations object. No text is cached or built here, so every read
 * returns whatever Translations holds at that moment. Most properties keep the translation name,
 * sometimes adding or dropping a Text suffix, but some point at entries with quite different
 * names.
 */
using ElbeRix.Flow.Client.Presenter.Settings;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public class SettingsStrings : ISettingsStrings, IStrings
{
    /// <summary>
    /// The only state of the class; every property reads from it and none changes it.
    /// </summary>
    private readonly Translations _translations;

    public SettingsStrings(Translations translations)
    {
        _translations = translations;
    }

    public string Settings => _translations.Settings;
    public string KeyboardShortcuts => _translations.KeyboardShortcuts;
    public string DiagnosticSettings => _translations.DiagnosticSettings;
    public string EnableDiagnosticPanel => _translations.EnableDiagnosticPanel;
    public string LocalStorageSettings => _translations.LocalStorageSettings;
    public string LocalStorageText => _translations.LocalStorageText;
    public string ClearLocalStorage => _translations.ClearLocalStorage;
    public string ProfileText => _translations.ProfileText;
    /// <summary>
    /// DoneText, ApplicationSettingsText and the entries after them drop the Text suffix when they
    /// look up the translation, so the names on both sides are not the same.
    /// </summary>
    public string DoneText => _translations.Done;
    public string ApplicationSettingsText => _translations.ApplicationSettings;
    public string LanguageText => _translations.Language;
    public string LanguageSettingsText => _translations.LanguageSettings;
    public string ShouldUpdateAutomaticallyShortText => _translations.ShouldUpdateAutomaticallyShort;
    public string ShouldUpdateAutomaticallyText => _translations.ShouldUpdateAutomatically;
    public string DeviceSettingsText => _translations.DeviceSettings;
    public string KeyboardCompatibilityText => _translations.KeyboardCompatibility;
    public string KeyboardCompatibilityDescText => _translations.KeyboardCompatibilityDesc;
    public string ShowWorkflowAnimationsText => _translations.ShowWorkflowAnimations;
    /// <summary>
    /// Here the names differ more: this property reads GPSPositionInCameraSetting, and the sound
    /// and vibration texts below read entries ending in Setting.
    /// </summary>
    public string CameraGpsPositionText => _translations.GPSPositionInCameraSetting;
    public string SoundOnErrorText => _translations.SoundOnErrorSetting;
    public string SoundOnCheckpointText => _translations.SoundOnCheckpointSetting;
    public string VibrationOnErrorText => _translations.VibrationOnErrorSetting;
    public string KeepAliveConnectionText => _translations.KeepAliveConnectionSetting;
    public string AutoFocusInputFieldText => _translations.AutoFocusInputFieldTitle;
    public string AutoFocusInputFieldDesc => _translations.AutoFocusInputFieldDesc;
    public string StaticTextFocusableText => _translations.StaticTextFocusableText;
    public string StaticTextFocusableDescText => _translations.StaticTextFocusableDescText;
    /// <summary>
    /// The grid section title reads GridSettingsName and not an entry called GridSettingsText.
    /// </summary>
    public string GridSettingsText => _translations.GridSettingsName;
    public string GridRowsPerPageText => _translations.GridRowsPerPageText;
    public string GridRowsPerPageDesc => _translations.GridRowsPerPageDesc;
    public string ScannerSettingsText => _translations.ScannerSettings;
    public string ScannerListenerText => _translations.ScannerListenerText;
    public string BarcodePreSuffixText => _translations.BarcodePreSuffixText;
    public string AreYouSure => _translations.AreYouSure;
    public string Yes => _translations.Yes;
    public string No => _translations.No;
    public string EnterListenerModeText => _translations.EnterListenerModeText;
    public string PreSuffixListenerModeText => _translations.PreSuffixListenerModeText;
    public string NoneListenerModeText => _translations.NoneListenerModeText;
    /// <summary>
    /// The three separator characters are read from entries named with a Character prefix, while
    /// the properties put Character at the end.
    /// </summary>
    public string CommaCharacter => _translations.CharacterCommaText;
    public string SemicolonCharacter => _translations.CharacterSemicolonText;
    public string PipeCharacter => _translations.CharacterPipeText;
    public string FullscreenModeText => _translations.FullscreenModeText;
    public string UserStepExpandedPerDefaultText => _translations.UserStepExpandedPerDefaultText;
    public string UserStepExpandedPerDefaultDescText => _translations.UserStepExpandedPerDefaultDescText;
    public string Clear => _translations.Clear;
    /// <summary>
    /// VersionInfo reads VersionInformationText, while Version and FlowScriptVersion just below
    /// read entries of the same name.
    /// </summary>
    public string VersionInfo => _translations.VersionInformationText;
    public string ClearDescriptionExpand => _translations.ClearDescriptionExpand;
    public string ClearDescriptionGrid => _translations.ClearDescriptionGrid;
    public string ThemeText => _translations.ThemeText;
    public string DarkModeText => _translations.DarkModeText;
    public string LightModeText => _translations.LightModeText;
    public string SystemDefaultText => _translations.SystemDefaultText;
    public string BrowserDefaultText => _translations.BrowserDefaultText;
    public string ExternalScanners => _translations.ExternalScanners;
    public string Connected => _translations.Connected;
    /// <summary>
    /// NotConnected is backed by BleUnconnected and not by a translation named NotConnected, unlike
    /// Connected just above it.
    /// </summary>
    public string NotConnected => _translations.BleUnconnected;
    public string ZebraScanner => _translations.ZebraScanner;
    public string Version => _translations.Version;
    public string FlowScriptVersion => _translations.FlowScriptVersion;
}

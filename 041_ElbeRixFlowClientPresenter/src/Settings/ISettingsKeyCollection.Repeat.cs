/*
 * Supplies one string key per setting, in a shape suited to the string-keyed get and put methods
 * of ISettingsStore.
 */
namespace ElbeRix.Flow.Client.Presenter.Settings;

public interface ISettingsKeyCollection
{
    string AutoReloadKey { get; }
    string KeyboardCompatibilityKey { get; }
    string LanguageKey { get; }
    string KeepAliveKey { get; }
    string ErrorVibrateKey { get; }
    string ErrorSoundKey { get; }
    string DiagnosticEnabledKey { get; }
    string CheckpointSoundKey { get; }
    string CameraGpsPositionKey { get; }
    string ShowWorkflowAnimationsKey { get; }
    string AutoFocusInputFieldKey { get; }
    string StaticTextFocusableKey { get; }
    string FullscreenModeKey { get; }
    string NumberOfGridRowsKey { get; }
    /// <summary>
    /// Named Theme without the Key suffix, unlike the members around it.
    /// </summary>
    string Theme { get; }
    string SuffixKey { get; }
    string WedgeListenerModeKey { get; }
    string UserStepExpandedPerDefaultKey { get; }
}

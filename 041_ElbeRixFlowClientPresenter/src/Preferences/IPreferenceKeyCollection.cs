/*
 * Store key names for each preference, nineteen in all, matching the nineteen IPreferences
 * properties in count; the only key without a same-named property is AutoReloadKey, and the only
 * property without a same-named key is ReloadMenuAutomatically.
 */
namespace ElbeRix.Flow.Client.Presenter.Preferences
{
    public interface IPreferenceKeyCollection
    {
        /// <summary>
        /// Each key is a string, the key type IPreferencesStore's getters and putters take.
        /// </summary>
        string AutoReloadKey { get; }
        string KeyboardCompatibilityKey { get; }
        string LanguageKey { get; }
        string KeepAliveKey { get; }
        string ErrorVibrateKey { get; }
        string ErrorSoundKey { get; }
        string CheckpointSoundKey { get; }
        string CameraGpsPositionKey { get; }
        string ShowWorkflowAnimationsKey { get; }
        string AutoFocusInputFieldKey { get; }
        string StaticTextFocusableKey { get; }
        string FullscreenModeKey { get; }
        string NumberOfGridRowsKey { get; }
        string SuffixKey { get; }
        string WedgeListenerModeKey { get; }
        string UserStepExpandedPerDefaultKey { get; }
        string ScrollBarSizeKey { get; }
        string PerformanceMeasurementModeKey { get; }
        string MachineStepConnectionTimeoutKey { get; }
    }
}

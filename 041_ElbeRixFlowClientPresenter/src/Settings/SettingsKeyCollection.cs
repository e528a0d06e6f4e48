/*
 * Positional record that supplies one key string per setting and implements ISettingsKeyCollection
 * through its generated properties.
 */
using ElbeRix.Framework.Util;






namespace ElbeRix.Flow.Client.Presenter.Settings
{
    /// <summary>
    /// Every parameter is a string, so swapping two arguments still compiles but binds a setting to
    /// another setting's key. The order of the arguments therefore has to follow this parameter
    /// list.
    /// </summary>
    public record SettingsKeyCollection(
        // ReSharper disable InconsistentNaming
        string LanguageKey,
        // ReSharper restore InconsistentNaming
        string AutoReloadKey,
        string KeyboardCompatibilityKey,
        string KeepAliveKey,
        string ErrorVibrateKey,
        string ErrorSoundKey,
        string DiagnosticEnabledKey,
        string CheckpointSoundKey,
        string CameraGpsPositionKey,
        string ShowWorkflowAnimationsKey,
        string AutoFocusInputFieldKey,
        string StaticTextFocusableKey,
        // ReSharper disable once InconsistentNaming
        string FullscreenModeKey,
        string NumberOfGridRowsKey,
        string SuffixKey,
        string WedgeListenerModeKey,
        string UserStepExpandedPerDefaultKey,
        string Theme
    ) : ISettingsKeyCollection;
}

/*
 * Names the store key for each setting, so readers and writers of a settings store address every
 * setting the same way.
 */
namespace ElbeRix.Flow.Client.Presenter.Settings
{
    public interface ISettingsKeyCollection
    {
        string LanguageKey { get; }

        string AutoReloadKey { get; }

        string KeyboardCompatibilityKey { get; }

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

        string SuffixKey { get; }

        string WedgeListenerModeKey { get; }

        string UserStepExpandedPerDefaultKey { get; }

        /// <summary>
        /// The key for the theme setting, even though this name lacks the Key suffix the other
        /// members have.
        /// </summary>
        string Theme { get; }
    }

}

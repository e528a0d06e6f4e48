/*
 * Copies every value of an ISettings into a settings store, one Put per setting, choosing
 * PutString, PutBool or PutInt by the value's type and taking each key from the injected key
 * collection.
 */
namespace ElbeRix.Flow.Client.Presenter.Settings;

public class SettingsWriter : ISettingsWriter
{
    private readonly ISettingsKeyCollection _keys;

    public SettingsWriter(ISettingsKeyCollection keys)
    {
        _keys = keys;
    }

    /// <summary>
    /// The writer holds only the keys, so one instance can write any ISettings into any store
    /// passed in.
    /// </summary>
    public void Write(ISettings from, ISettingsStore store)
    {
        store.PutString(_keys.LanguageKey, from.LanguageCode);
        store.PutString(_keys.SuffixKey, from.Suffix);
        store.PutBool(_keys.AutoReloadKey, from.ReloadApplicationsAutomatically);
        store.PutBool(_keys.KeyboardCompatibilityKey, from.KeyboardCompatibility);
        // KeepAlive, CameraGpsPosition, AutoFocusInputField, StaticTextFocusable and
        // FullscreenMode are written here, but SettingsViewPresenter has no action for them.
        store.PutBool(_keys.KeepAliveKey, from.KeepAlive);
        store.PutBool(_keys.ErrorVibrateKey, from.ErrorVibrate);
        store.PutBool(_keys.ErrorSoundKey, from.ErrorSound);
        store.PutBool(_keys.DiagnosticEnabledKey, from.DiagnosticEnabled);
        store.PutBool(_keys.CheckpointSoundKey, from.CheckpointSound);
        store.PutBool(_keys.CameraGpsPositionKey, from.CameraGpsPosition);
        store.PutBool(_keys.ShowWorkflowAnimationsKey, from.ShowWorkflowAnimations);
        store.PutBool(_keys.AutoFocusInputFieldKey, from.AutoFocusInputField);
        store.PutBool(_keys.StaticTextFocusableKey, from.StaticTextFocusable);
        store.PutBool(_keys.FullscreenModeKey, from.FullscreenMode);
        store.PutInt(_keys.NumberOfGridRowsKey, from.NumberOfGridRows);
        // Stored as a raw int. SettingsViewPresenter treats 1 as the pre/suffix mode.
        store.PutInt(_keys.WedgeListenerModeKey, from.WedgeListenerMode);
        store.PutBool(_keys.UserStepExpandedPerDefaultKey, from.UserStepExpandedPerDefault);
        store.PutString(_keys.Theme, from.Theme);
    }
}

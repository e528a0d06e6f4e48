/*
 * Copies a preferences object's settings into a key-value store, one entry per setting, under key
 * names from an injected key collection. The writer keeps no other state, so one instance can
 * write different preference objects to different stores.
 */
namespace ElbeRix.Flow.Client.Presenter.Preferences
{

	public class PreferenceWriter : IPreferenceWriter
	{
		/// <summary>
		/// Supplies the store key name for each setting; the writer only reads from it.
		/// </summary>
		private readonly IPreferenceKeyCollection _keys;

		public PreferenceWriter(IPreferenceKeyCollection keys) { _keys = keys; }

		/// <summary>
		/// Writes nineteen entries in a fixed order, two strings, thirteen flags and four integers,
		/// and never reads or clears the store.
		/// </summary>
		public void Write(IPreferences from, IPreferencesStore store)
		{
			store.PutString(_keys.LanguageKey, from.LanguageCode);
			store.PutString(_keys.SuffixKey, from.Suffix);
			store.PutBool(_keys.AutoReloadKey, from.ReloadMenuAutomatically);
			store.PutBool(_keys.KeyboardCompatibilityKey, from.KeyboardCompatibility);
			store.PutBool(_keys.KeepAliveKey, from.KeepAlive);
			store.PutBool(_keys.ErrorVibrateKey, from.ErrorVibrate);
			store.PutBool(_keys.ErrorSoundKey, from.ErrorSound);
			store.PutBool(_keys.CheckpointSoundKey, from.CheckpointSound);
			store.PutBool(_keys.CameraGpsPositionKey, from.CameraGpsPosition);
			store.PutBool(_keys.ShowWorkflowAnimationsKey, from.ShowWorkflowAnimations);
			store.PutBool(_keys.AutoFocusInputFieldKey, from.AutoFocusInputField);
			store.PutBool(_keys.StaticTextFocusableKey, from.StaticTextFocusable);
			store.PutBool(_keys.FullscreenModeKey, from.FullscreenMode);
			// Integer settings are stored unchanged, with no range check here.
			store.PutInt(_keys.NumberOfGridRowsKey, from.NumberOfGridRows);
			store.PutInt(_keys.WedgeListenerModeKey, from.WedgeListenerMode);
			store.PutBool(_keys.UserStepExpandedPerDefaultKey, from.UserStepExpandedPerDefault);
			store.PutInt(_keys.ScrollBarSizeKey, from.ScrollBarSize);
			store.PutBool(_keys.PerformanceMeasurementModeKey, from.PerformanceMeasurementMode);
			store.PutInt(_keys.MachineStepConnectionTimeoutKey, from.MachineStepConnectionTimeout);
		}
	}
}

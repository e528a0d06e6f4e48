/*
 * A settings screen that loads its entries from the preferences XML and, once injected, fills in
 * translated titles, language choices, the external scanner status and locked entries.
 * OnCreatePreferences resolves every preference key from string resources and loads the XML.
 * OnStart calls ViewInjector, and Inject then stores the dependencies, subscribes to scanner
 * connect and disconnect events, and runs SetTranslationsAndValues. That method looks up entries
 * by the stored keys, so the XML must already be loaded. A language change calls the injected
 * callback and reapplies all texts. Scanner events rewrite the Zebra entry's summary through the
 * UI thread runner, and OnDestroy unsubscribes from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Android.NG.Execution;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Bluetooth;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;
using ElbeRix.Flow.Strings;
using AndroidX.Preference;
using Android.OS;
using ElbeRix.Framework.Extensions;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Preferences
{
    public class PreferencesFragment : PreferenceFragmentCompat,
                                       Preference.IOnPreferenceChangeListener,
                                       Preference.IOnPreferenceClickListener
    {
        /// <summary>
        /// Subscribed to in Inject. Unsubscribed in OnDestroy, and also when a later Inject
        /// replaces it.
        /// </summary>
        private IExternalScannerService _externalScannerService;
        private IUIThreadRunner _threadRunner;
        private string _languageKey;
        private string _autoReloadKey;
        private string _keyboardCompatibilityKey;
        private string _cameraGpsPositionKey;
        private string _showWorkflowAnimationsKey;
        private string _autoFocusInputFieldKey;
        private string _soundOnErrorKey;
        private string _soundOnCheckpointKey;
        private string _vibrationOnErrorKey;
        private string _staticTextFocusableKey;
        private string _fullscreenModeKey;
        private string _keepAliveConnectionKey;
        private string _languageCategoryKey;
        private string _workflowSettingsCategoryKey;
        private string _deviceSettingsCategoryKey;
        private string _externalScannerZebraKey = string.Empty;
        private string _externalScannerCategoryKey = string.Empty;

        private IPreferencesStrings _strings;
        private ILanguageCollection _languageCollection;
        private Action<string> _changeLanguageCode;
        private IReadOnlyCollection<string> _lockedPreferenceKeys;

        public override void OnCreate(Bundle savedInstanceState)
        {
            // Passing true as the force flag lets the application style's attributes override the
            // ones already in the host activity's theme. This happens before the base setup runs.
            Activity.Theme.ApplyStyle(Resource.Style.ApplicationTheme, true);
            base.OnCreate(savedInstanceState);
        }

        public override void OnCreatePreferences(Bundle savedInstanceState, string rootKey)
        {
            _languageKey = Context.GetString(Resource.String.PreferencesLanguage_Key);
            _autoReloadKey = Context.GetString(Resource.String.PreferencesAutoReload_Key);
            _keyboardCompatibilityKey = Context.GetString(Resource.String.PreferencesKeyboardCompatibility_Key);
            _languageCategoryKey = Context.GetString(Resource.String.PreferencesLanguageCategory_Key);
            _workflowSettingsCategoryKey = Context.GetString(Resource.String.PreferencesWorkflowSettingsCategory_Key);
            _deviceSettingsCategoryKey = Context.GetString(Resource.String.PreferencesDeviceSettingsCategory_Key);
            _showWorkflowAnimationsKey = Context.GetString(Resource.String.PreferencesShowWorkflowAnimation_Key);
            _autoFocusInputFieldKey = Context.GetString(Resource.String.PreferencesAutoFocusInputField_Key);
            _cameraGpsPositionKey = Context.GetString(Resource.String.PreferencesCameraGpsPosition_Key);
            _soundOnErrorKey = Context.GetString(Resource.String.PreferencesSoundOnError_Key);
            _soundOnCheckpointKey = Context.GetString(Resource.String.PreferencesSoundOnCheckpoint_Key);
            _vibrationOnErrorKey = Context.GetString(Resource.String.PreferencesVibrationOnError_Key);
            _keepAliveConnectionKey = Context.GetString(Resource.String.PreferencesKeepAliveConnection_Key);
            _staticTextFocusableKey = Context.GetString(Resource.String.PreferencesStaticTextFocusable_Key);
            _fullscreenModeKey = Context.GetString(Resource.String.PreferencesFullscreenMode_Key);
            _externalScannerCategoryKey = Context.GetString(Resource.String.PreferencesExternalScannerCategory_Key);
            _externalScannerZebraKey = Context.GetString(Resource.String.PreferencesExternalScannerZebra_Key);

            // The key fields set above only identify entries defined in this XML. Every
            // FindPreference call later depends on this load having run.
            AddPreferencesFromResource(Resource.Xml.preferences);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Inject may never have run, in which case there are no handlers to detach.
            if (_externalScannerService == null)
            {
                return;
            }

            _externalScannerService.OnConnected -= OnConnected;
            _externalScannerService.OnDisconnected -= OnDisconnected;
        }

        /// <summary>
        /// Reached from OnStart through ViewInjector, so it can run again each time the fragment
        /// starts.
        /// </summary>
        public void Inject(IPreferencesStrings strings,
                           ILanguageCollection languageCollection,
                           Action<string> changeLanguageCode,
                           IReadOnlyCollection<string> lockedPreferenceKeys,
                           IExternalScannerService externalScannerService,
                           IUIThreadRunner threadRunner)
        {
            _changeLanguageCode = changeLanguageCode;
            _strings = strings;
            _languageCollection = languageCollection;
            _lockedPreferenceKeys = lockedPreferenceKeys;
            if (_externalScannerService != null)
            {
                _externalScannerService.OnConnected -= OnConnected;
                _externalScannerService.OnDisconnected -= OnDisconnected;
            }

            _externalScannerService = externalScannerService;
            _threadRunner = threadRunner;
            // Handlers from an earlier Inject are detached above, so only one pair stays attached.
            _externalScannerService.OnConnected += OnConnected;
            _externalScannerService.OnDisconnected += OnDisconnected;

            // Needs the entries loaded by OnCreatePreferences, because every setter below looks
            // them up by key.
            SetTranslationsAndValues();
        }

        public override void OnStart()
        {
            base.OnStart();
            ViewInjector.Instance.Inject(this);
        }

        /// <summary>
        /// Returns null when no entry in the loaded XML has the key.
        /// </summary>
        private Preference FindAndCastPreference(string key)
        {
            return FindPreference(key);
        }

        /// <summary>
        /// There is no null check here, so the key must exist in the loaded XML.
        /// </summary>
        private void SetCategoryTitle(string key, string title)
        {
            var category = FindAndCastPreference(key);
            category.Title = title;
        }

        /// <summary>
        /// Unlike the title setters, a missing key is skipped quietly, so a locked key with no
        /// entry is harmless.
        /// </summary>
        private void SetPreferenceEnabled(string key, bool enabled)
        {
            var preference = FindAndCastPreference(key);
            if (preference == null)
            {
                return;
            }

            preference.Enabled = enabled;
        }

        private void SetPreferenceTitle(string key, string title, string summary)
        {
            // As with SetCategoryTitle, the key must exist in the loaded XML.
            var preference = FindAndCastPreference(key);
            preference.Title = title;
            // An empty summary leaves whatever summary the entry already has, from the XML or an
            // earlier call. The two-argument overload relies on this.
            if (!string.IsNullOrEmpty(summary))
            {
                preference.Summary = summary;
            }
        }

        private void SetPreferenceTitle(string key, string title)
        {
            SetPreferenceTitle(key, title, string.Empty);
        }

        private void SetTranslationsAndValues()
        {
            SetCategoryTitle(_workflowSettingsCategoryKey, _strings.WorkflowSettingsText);
            SetCategoryTitle(_languageCategoryKey, _strings.LanguageSettingsText);
            SetCategoryTitle(_deviceSettingsCategoryKey, _strings.DeviceSettingsText);
            SetCategoryTitle(_externalScannerCategoryKey, _strings.ExternalScanners);

            SetPreferenceTitle(_autoReloadKey, _strings.ShouldUpdateAutomaticallyShortText, _strings.ShouldUpdateAutomaticallyText);
            SetPreferenceTitle(_languageKey, _strings.LanguageText);
            SetPreferenceTitle(_keyboardCompatibilityKey, _strings.KeyboardCompatibilityText, _strings.KeyboardCompatibilityDescText);
            SetPreferenceTitle(_staticTextFocusableKey, _strings.StaticTextFocusableText, _strings.StaticTextFocusableDescText);
            SetPreferenceTitle(_cameraGpsPositionKey, _strings.CameraGpsPositionText);
            SetPreferenceTitle(_soundOnErrorKey, _strings.SoundOnErrorText);
            SetPreferenceTitle(_soundOnCheckpointKey, _strings.SoundOnCheckpointText);
            SetPreferenceTitle(_vibrationOnErrorKey, _strings.VibrationOnErrorText);
            SetPreferenceTitle(_keepAliveConnectionKey, _strings.KeepAliveConnectionText);
            SetPreferenceTitle(_showWorkflowAnimationsKey, _strings.ShowWorkflowAnimationsText);
            SetPreferenceTitle(_autoFocusInputFieldKey, _strings.AutoFocusInputFieldText, _strings.AutoFocusInputFieldDesc);
            SetPreferenceTitle(_fullscreenModeKey, _strings.FullscreenModeText);

            // The as cast requires the language key to name a ListPreference.
            var listPreference = FindPreference(_languageKey) as ListPreference;
            listPreference.SetEntryValues(_languageCollection.AllLanguageCodes().ToArray());
            // Values are language codes and the shown entries are their names, both built from the
            // same enumeration, so index i pairs a code with its name. A code without a name is
            // shown as the code itself.
            listPreference.SetEntries(_languageCollection.AllLanguageCodes().Select(code => _languageCollection.NameForLanguageCode(code).Otherwise(code)).ToArray());
            // Registering here sends selection changes to OnPreferenceChange.
            listPreference.OnPreferenceChangeListener = this;

            // Reads Connected only when the service exists and has a current scanner. With a null
            // service the comparison is null == true, which yields NotConnected.
            var zebraStatusString = _externalScannerService?.GetCurrentScanner().TryGetValue(out var _) == true
                ? _strings.Connected
                : _strings.NotConnected;

            SetPreferenceTitle(_externalScannerZebraKey, _strings.ZebraScanner, zebraStatusString);
            var externalZebra = FindAndCastPreference(_externalScannerZebraKey);
            if (externalZebra is not null)
            {
                // Taps on the Zebra entry go to OnPreferenceClick, which opens the scanner dialog.
                externalZebra.OnPreferenceClickListener = this;
            }

            // Runs after the titles are set, and disables every locked key each time this method
            // runs, including after a language change.
            foreach (var key in _lockedPreferenceKeys)
            {
                SetPreferenceEnabled(key, false);
            }
        }

        public bool OnPreferenceClick(Preference preference)
        {
            if (preference.Key == _externalScannerZebraKey)
            {
                ShowZebraScannerDialog();
            }

            // Returns true for every preference, marking each click as handled.
            return true;
        }

        private void ShowZebraScannerDialog()
        {
            var zebraScannerFragment = new ZebraScannerFragment();
            // The dialog is shown through the parent fragment manager, tagged with its class name.
            zebraScannerFragment.Show(ParentFragmentManager, nameof(ZebraScannerFragment));
        }

        public bool OnPreferenceChange(Preference preference, Java.Lang.Object newValue)
        {
            if (preference.Key == _languageKey)
            {
                // The new value arrives as a Java object, and ToString gives the selected code.
                _changeLanguageCode(newValue.ToString());
                // The texts are reapplied after the callback, so changes the callback makes to the
                // strings this fragment reads appear without reopening the screen.
                SetTranslationsAndValues();
            }

            // Returning true accepts the change, so the ListPreference stores the new value.
            return true;
        }

        private void OnDisconnected(object sender, EventArgs e)
        {
            // The summary is updated through the injected UI thread runner, since the preference
            // entry is changed here from an event handler.
            _threadRunner?.Run(() =>
            {
                SetPreferenceTitle(_externalScannerZebraKey, _strings.ZebraScanner, _strings.NotConnected);
            });
        }

        private void OnConnected(object sender, EventArgs e)
        {
            _threadRunner?.Run(() =>
            {
                SetPreferenceTitle(_externalScannerZebraKey, _strings.ZebraScanner, _strings.Connected);
            });
        }
    }
}

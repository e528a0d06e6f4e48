/*
 * Shows the settings screen from the FlowSettings preference XML and fills in its titles,
 * summaries and language list from injected strings. OnCreatePreferences reads the preference keys
 * from string resources. The view injector then calls Inject from OnStart, which applies the
 * texts, loads language codes and names, and disables locked preferences. When the user picks a
 * language, the new code goes to the injected callback and all texts are applied again, so
 * OnCreatePreferences must run before Inject.
 */
using Android.OS;
using Android.Runtime;
using AndroidX.Preference;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Presenter.Preferences;
using Object = Java.Lang.Object;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Android.MVP.Preferences
{
    public class PreferencesFragment : PreferenceFragmentCompat, Preference.IOnPreferenceChangeListener
    {
        /// <summary>
        /// Preference keys read from string resources; they must match the keys in FlowSettings for
        /// the lookups to find anything.
        /// </summary>
        private string _languageKey;
        private string _autoReloadKey;
        private string _keyboardCompatibilityKey;
        private string _cameraGpsPositionKey;
        private string _showWorkflowAnimationsKey;
        private string _autoFocusInputFieldKey;
        private string _soundOnErrorKey;
        private string _vibrationOnErrorKey;
        private string _staticTextFocusableKey;
        private string _fullscreenModeKey;
        private string _keepAliveConnectionKey;

        /// <summary>
        /// Keys of the category headers, which only receive titles here.
        /// </summary>
        private string _languageCategoryKey;
        private string _workflowSettingsCategoryKey;
        private string _deviceSettingsCategoryKey;
        
        private IPreferencesStrings _strings;
        private ILanguageCollection _languageCollection;
        private Action<string> _changeLanguageCode;
        /// <summary>
        /// Keys of preferences to disable; they are disabled again on each translation pass.
        /// </summary>
        private IReadOnlyCollection<string> _lockedPreferenceKeys;

        public override void OnCreate(Bundle savedInstanceState)
        {
            // The settings theme is applied to the hosting activity's theme before base.OnCreate,
            // with true forcing it over existing attributes.
            Activity.Theme.ApplyStyle(Resource.Style.SettingsTheme, true);
            base.OnCreate(savedInstanceState);
        }

        public override void OnCreatePreferences(Bundle savedInstanceState, string rootKey)
        {
            _languageKey = Context.GetString(Resource.String.language_pref_key);
            _autoReloadKey = Context.GetString(Resource.String.autoLoad_pref_key);
            _keyboardCompatibilityKey = Context.GetString(Resource.String.keyboardcompat_pref_key);

            _languageCategoryKey = Context.GetString(Resource.String.language_category_pref_key);
            _workflowSettingsCategoryKey = Context.GetString(Resource.String.workflow_category_pref_key);
            _deviceSettingsCategoryKey = Context.GetString(Resource.String.devicesettings_category_pref_key);

            _showWorkflowAnimationsKey = Context.GetString(Resource.String.showworkflowanimations_pref_key);
            _autoFocusInputFieldKey = Context.GetString(Resource.String.autofocusinputfield_pref_key);
            _cameraGpsPositionKey = Context.GetString(Resource.String.cameragpsposition_pref_key);
            _soundOnErrorKey = Context.GetString(Resource.String.errorsound_pref_key);
            _vibrationOnErrorKey = Context.GetString(Resource.String.errorvibrate_pref_key);
            _keepAliveConnectionKey = Context.GetString(Resource.String.keepalive_pref_key);
            _staticTextFocusableKey = Context.GetString(Resource.String.statictextfocusable_pref_key);
            _fullscreenModeKey = Context.GetString(Resource.String.fullscreenmode_pref_key);

            // The XML is loaded after the keys are read, and Inject needs both, so it must come
            // after this method.
            AddPreferencesFromResource(Resource.Xml.FlowSettings);
        }

        public void Inject(IPreferencesStrings strings, ILanguageCollection languageCollection, Action<string> changeLanguageCode, IReadOnlyCollection<string> lockedPreferenceKeys)
        {
            _changeLanguageCode = changeLanguageCode;
            _strings = strings;
            _languageCollection = languageCollection;
            _lockedPreferenceKeys = lockedPreferenceKeys;
            SetTranslationsAndValues();
        }

        public override void OnStart()
        {
            base.OnStart();
            // Injection runs on each start, so Inject and its translation pass repeat each time
            // the fragment starts.
            ViewInjector.Instance.Inject(this);
        }

        /// <summary>
        /// Plain lookup that returns null for an unknown key; only SetPreferenceEnabled checks for
        /// that null.
        /// </summary>
        private Preference FindAndCastPreference(string key)
        {
            return FindPreference(key);
        }

        private void SetCategoryTitle(string key, string title)
        {
            FindAndCastPreference(key).Title = title;
        }

        private void SetPreferenceEnabled(string key, bool enabled)
        {
            var preference = FindAndCastPreference(key);

            // Locked keys that are not in the XML are skipped.
            if (preference != null)
                preference.Enabled = enabled;
        }

        private void SetPreferenceTitle(string key, string title, string summary)
        {
            var preference = FindAndCastPreference(key);
            preference.Title = title;

            // A null or empty summary leaves the existing summary in place, e.g. the
            // single-argument overload keeps whatever summary the preference already had.
            if (!string.IsNullOrEmpty(summary))
                preference.Summary = summary;
        }

        private void SetPreferenceTitle(string key, string title)
        {
            SetPreferenceTitle(key, title, string.Empty);
        }

        /// <summary>
        /// Reads every text from _strings on each call, so after a language change it refreshes the
        /// titles from whatever _strings now returns.
        /// </summary>
        private void SetTranslationsAndValues()
        {
            SetCategoryTitle(_workflowSettingsCategoryKey, _strings.WorkflowSettingsText);
            SetCategoryTitle(_languageCategoryKey, _strings.LanguageSettingsText);
            SetCategoryTitle(_deviceSettingsCategoryKey, _strings.DeviceSettingsText);

            SetPreferenceTitle(_autoReloadKey, _strings.ShouldUpdateAutomaticallyShortText, _strings.ShouldUpdateAutomaticallyText);
            SetPreferenceTitle(_languageKey, _strings.LanguageText);
            SetPreferenceTitle(_keyboardCompatibilityKey, _strings.KeyboardCompatibilityText, _strings.KeyboardCompatibilityDescText);
            SetPreferenceTitle(_staticTextFocusableKey, _strings.StaticTextFocusableText, _strings.StaticTextFocusableDescText);
            SetPreferenceTitle(_cameraGpsPositionKey, _strings.CameraGpsPositionText);
            SetPreferenceTitle(_soundOnErrorKey, _strings.SoundOnErrorText);
            SetPreferenceTitle(_vibrationOnErrorKey, _strings.VibrationOnErrorText);
            SetPreferenceTitle(_keepAliveConnectionKey, _strings.KeepAliveConnectionText);
            SetPreferenceTitle(_showWorkflowAnimationsKey, _strings.ShowWorkflowAnimationsText);
            SetPreferenceTitle(_autoFocusInputFieldKey, _strings.AutoFocusInputFieldText, _strings.AutoFocusInputFieldDesc);
            SetPreferenceTitle(_fullscreenModeKey, _strings.FullscreenModeText);

            ListPreference language = (ListPreference)FindPreference(_languageKey);
            // Codes and names come from two separate lists that are paired by position, so both
            // must list the languages in the same order; e.g. code index 1 pairs with name index
            // 1.
            language.SetEntryValues(_languageCollection.AllLanguageCodes().ToArray());
            language.SetEntries(_languageCollection.AllLanguageNames().ToArray());
            // Only the language preference uses this fragment as its change listener.
            language.OnPreferenceChangeListener = this;

            foreach (string lockedPreferencekey in _lockedPreferenceKeys)
                SetPreferenceEnabled(lockedPreferencekey, false);
        }

        /// <summary>
        /// Triggered when a preferences value has changed.
        /// </summary>
        /// <param name="preference">The preference that has changed.</param>
        /// <param name="newValue">The new value of the preference.</param>
        public bool OnPreferenceChange(Preference preference, Object newValue)
        {
            // Language changes pass the new code to the injected callback and then refresh all
            // texts; other keys are not acted on.
            if (preference.Key == _languageKey)
            {
                _changeLanguageCode(newValue.ToString());
                SetTranslationsAndValues();
            }

            // Returning true lets the preference store the new value.
            return true;
        }
    }
}

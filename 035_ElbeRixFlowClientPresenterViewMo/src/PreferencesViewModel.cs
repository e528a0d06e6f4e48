/*
 * Carries what a preferences view needs, namely strings, current preferences, languages, the
 * store, a language-change callback, locked keys and the machine-timeout flag. These are passed in
 * once and exposed read-only. PreferencesUpdatedEventArgs wraps a single message string for an
 * event.
 */
using ElbeRix.Flow.Client.Presenter.Preferences;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class PreferencesUpdatedEventArgs : EventArgs
    {
        public string Message { get; }

        public PreferencesUpdatedEventArgs(string message)
        {
            Message = message;
        }
    }

    /// <summary>
    /// Every property is set only in the constructor and raises no change notification, so any
    /// different value needs a new instance.
    /// </summary>
    public class PreferenceViewModel : ViewModel
    {
        public IPreferencesStrings Strings { get; }

        public IPreferences Preferences { get; }

        public ILanguageCollection LanguageCollection { get; }

        public IPreferencesStore PreferencesStore { get; }

        /// <summary>
        /// A callback that takes a language code string. This class stores it and never invokes it.
        /// </summary>
        public Action<string> ChangeLanguageCode { get; }

        public IReadOnlyCollection<string> LockedPreferencesKeys { get; }

        public bool AllowCustomizationOfMachineTimeout { get; }

        public PreferenceViewModel(IPreferencesStrings strings, IPreferences preferences,
            ILanguageCollection languageCollection, IPreferencesStore preferencesStore,
            Action<string> changeLanguageCode, IReadOnlyCollection<string> lockedPreferencesKeys, bool allowCustomizationOfMachineTimeout)
        {
            Strings = strings;
            Preferences = preferences;
            LanguageCollection = languageCollection;
            PreferencesStore = preferencesStore;
            ChangeLanguageCode = changeLanguageCode;
            LockedPreferencesKeys = lockedPreferencesKeys;
            AllowCustomizationOfMachineTimeout = allowCustomizationOfMachineTimeout;
        }
    }
}

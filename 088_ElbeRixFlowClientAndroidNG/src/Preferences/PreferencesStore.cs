/*
 * Wraps the app context's default shared preferences behind typed get and put methods. Reads go
 * through TryGet, which returns an empty maybe when the key is absent, when the preferences cannot
 * be obtained, or when reading throws. Writes go through TryEdit, which applies a single editor
 * change. In both paths an ArgumentException is dropped silently and any other exception is
 * logged, so nothing is rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Preferences
{
    public class PreferencesStore : IPreferencesStore
    {
        private readonly Context _applicationContext;
        private readonly IExceptionCaughtLogger _exceptionCaughtLogger;

        /// <summary>
        /// Static, so it is shared by every instance. Only TryGet takes it; TryEdit writes without
        /// it.
        /// </summary>
        private static readonly object PrefLock = new object();

        public PreferencesStore(Context applicationContext,
                                IExceptionCaughtLogger exceptionCaughtLogger)
        {
            _applicationContext = applicationContext;
            _exceptionCaughtLogger = exceptionCaughtLogger;
        }

        public IMaybe<bool> GetBool(string key)
        {
            // The default of false is never returned, because TryGet checks that the key exists
            // first. A stored false therefore yields a present false, not an empty maybe.
            return TryGet(key, p => p.GetBoolean(key, false));
        }

        public IMaybe<string> GetString(string key)
        {
            return TryGet(key, p => p.GetString(key, string.Empty));
        }

        public void PutBool(string key, bool value)
        {
            TryEdit(e => e.PutBoolean(key, value));
        }

        public void PutString(string key, string value)
        {
            TryEdit(e => e.PutString(key, value));
        }

        public IMaybe<IEnumerable<string>> GetStrings(string key)
        {
            // Android stores these as a set, so duplicates collapse and order is not kept. For
            // example, PutStrings with "a", "a", "b" reads back as two values.
            return TryGet(key, p => p.GetStringSet(key, new List<string>()));
        }

        public void PutStrings(string key, IEnumerable<string> strings)
        {
            TryEdit(e => e.PutStringSet(key, strings.ToList()));
        }

        public void PutInt(string key, int value)
        {
            TryEdit(e => e.PutInt(key, value));
        }

        public IMaybe<int> GetInt(string key)
        {
            return TryGet(key, p => p.GetInt(key, 0));
        }

        private void TryEdit(Action<ISharedPreferencesEditor> action)
        {
            try
            {
                using var preferences = GetPreferences();
                using var edit = preferences.Edit();
                action(edit);
                // Apply updates the in-memory preferences at once and writes to disk in the
                // background, without returning a success flag.
                edit?.Apply();
            }
            catch (ArgumentException)
            {
                // Do nothing
            }
            catch (Exception e)
            {
                _exceptionCaughtLogger.Caught(e);
            }
        }

        private IMaybe<T> TryGet<T>(string key, Func<ISharedPreferences, T> getter)
        {
            try
            {
                lock (PrefLock)
                {
                    using var preferences = GetPreferences();
                    // A missing key gives an empty maybe even though each getter has a default. A
                    // value stored under another type makes the getter throw a cast exception,
                    // which the general catch logs and turns into an empty maybe.
                    if (preferences == null || !preferences.Contains(key))
                    {
                        return Actually.No<T>();
                    }

                    // Gives an empty maybe if the getter returns null.
                    return Actually.IfNotNull(getter(preferences));
                }
            }
            catch (ArgumentException)
            {
                // Do nothing
                return Actually.No<T>();
            }
            catch (Exception e)
            {
                _exceptionCaughtLogger.Caught(e);
                return Actually.No<T>();
            }
        }

        private ISharedPreferences GetPreferences()
        {
            return AndroidX.Preference.PreferenceManager.GetDefaultSharedPreferences(_applicationContext);
        }
    }
}

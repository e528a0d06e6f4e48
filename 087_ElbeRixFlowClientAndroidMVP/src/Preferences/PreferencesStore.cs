/*
 * Reads and writes typed values in the app's default shared preferences, wrapping each read in a
 * Maybe so callers can tell a missing or unreadable key from a stored value. Reads return No when
 * the key is absent or the read throws, and writes go through an editor with Apply, which commits
 * in the background. ArgumentException is swallowed silently on both paths, while any other
 * exception goes to the injected logger.
 */
using Android.Content;
using AndroidX.Preference;
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Preferences
{
    public class PreferencesStore : IPreferencesStore
    {
        public PreferencesStore(Context applicationContext, IExceptionCaughtLogger exceptionCaughtLogger)
        {
            ApplicationContext = applicationContext;
            ExceptionCaughtLogger = exceptionCaughtLogger;
        }

        private Context ApplicationContext { get; }
        private IExceptionCaughtLogger ExceptionCaughtLogger { get; }

        public IMaybe<bool> GetBool(string key)
        {
            // The false default is never returned as a value, because TryGet checks Contains
            // first.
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
            // Values are stored as a string set, so duplicates collapse and the returned order may
            // differ from the order given to PutStrings.
            return TryGet<IEnumerable<string>>(key, p => p.GetStringSet(key, new List<string>()));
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
                using (var p = GetPreferences())
                {
                    using (var editor = p.Edit())
                    {
                        // The action changes the editor first, and Apply then commits those
                        // changes.
                        action(editor);
                        editor?.Apply();
                    }
                }
            }
            catch (ArgumentException)
            {
            }
            catch (Exception exception)
            {
                ExceptionCaughtLogger.Caught(exception);
            }
        }

        private IMaybe<T> TryGet<T>(string key, Func<ISharedPreferences, T> getter)
        {
            try
            {
                using (var p = GetPreferences())
                {
                    // Checking Contains first turns a missing key into No rather than the getter's
                    // default, e.g. GetInt on an absent key gives No, not 0.
                    if (!p.Contains(key)) 
                        return Actually.No<T>();

                    return Actually.Yes(getter(p));
                }
            }
            catch (ArgumentException)
            {
                // ArgumentException is treated like a missing key, without logging.
                return Actually.No<T>();
            }
            catch (Exception exception)
            {
                ExceptionCaughtLogger.Caught(exception);
                return Actually.No<T>();
            }
        }
        
        /// <summary>
        /// Each call fetches the default preferences for the application context; the using blocks
        /// release only the managed wrapper.
        /// </summary>
        private ISharedPreferences GetPreferences() => PreferenceManager.GetDefaultSharedPreferences(ApplicationContext);
    }
}

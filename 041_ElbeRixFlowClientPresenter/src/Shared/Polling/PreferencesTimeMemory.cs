/*
 * Persists a single time in a preferences store under a fixed key, written and parsed with the
 * invariant culture so the stored text reads back the same whatever the device culture.
 */
using System;
using System.Globalization;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Polling
{
    public class PreferencesTimeMemory : ITimeMemory
    {
        private readonly IPreferencesStore _store;
        private readonly string _key;

        public PreferencesTimeMemory(IPreferencesStore store, string key)
        {
            _store = store;
            _key = key;
        }

        public IMaybe<DateTime> Get()
        {
            return _store.GetString(_key)
                .Select(value => DateTime.Parse(value, CultureInfo.InvariantCulture));
        }

        public void Put(DateTime when)
        {
            // The invariant general format stops at whole seconds, so fractions of a second are
            // dropped.
            _store.PutString(_key, when.ToString(CultureInfo.InvariantCulture));
        }
    }
}

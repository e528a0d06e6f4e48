/*
 * Typed key-value storage for preferences holding string, bool, string list and int values; each
 * read returns an IMaybe, so a read can report no value instead of a default.
 */
using ElbeRix.Framework.Util;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Preferences
{
    public interface IPreferencesStore
    {
        IMaybe<string> GetString(string key);
        void PutString(string key, string value);

        IMaybe<bool> GetBool(string key);
        void PutBool(string key, bool value);

        IMaybe<IEnumerable<string>> GetStrings(string key);
        void PutStrings(string key, IEnumerable<string> value);

        IMaybe<int> GetInt(string key);
        void PutInt(string key, int value);
    }
}

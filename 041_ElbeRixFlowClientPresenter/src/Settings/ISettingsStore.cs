/*
 * Typed key-value settings store. Gets return IMaybe so an absent key can be told apart from a
 * stored value, and puts mirror the gets for string, bool, string list and int.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Settings;

public interface ISettingsStore
{
    IMaybe<string> GetString(string key);

    void PutString(string key, string value);

    IMaybe<bool> GetBool(string key);

    void PutBool(string key, bool value);
    IMaybe<IEnumerable<string>> GetStrings(string key);
    void PutStrings(string key, IEnumerable<string> strings);
    IMaybe<int> GetInt(string key);
    void PutInt(string key, int value);
}

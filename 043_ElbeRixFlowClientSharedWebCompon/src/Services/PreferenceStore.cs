/*
 * Reads and writes typed preferences (bool, int, string and string list) as JSON in
 * IPreferencesStorage, one stored entry per key. Each type has its own in-memory dictionary,
 * filled on the first successful read and updated on every write, so later gets skip storage. Each
 * put compares the new value with the current one first and writes only when they differ.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.SharedWebComponents.Persistence;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

public class PreferenceStore : IPreferencesStore
{
    private readonly IPreferencesStorage _storage;
    /// <summary>
    /// Each type has its own cache, so the same key read as bool and as int is cached twice; a read
    /// that yields None caches nothing, so a missing key is looked up again on every get.
    /// </summary>
    private readonly Dictionary<string, bool> _boolDic = new ();
    private readonly Dictionary<string, int> _intDic = new ();
    private readonly Dictionary<string, string> _stringDic = new ();
    private readonly Dictionary<string, IEnumerable<string>> _stringsDic = new ();

    public PreferenceStore(IPreferencesStorage storage)
    {
        _storage = storage;
    }

    /// <summary>
    /// A missing key, an unreadable stream, JSON that does not match T, or a JSON null all become
    /// None, so a bad entry behaves like an absent one.
    /// </summary>
    private IMaybe<T> TryGet<T>(string key)
    {
        try
        {
            if (!_storage.HasPreference(key))
            {
                return Actually.No<T>(); 
            }   

            using Stream storedPreference = _storage.ReadPreference(key);
            T? parsedValues
                = JsonSerializer.Deserialize<T>(storedPreference);
            return parsedValues == null ? Actually.No<T>() : Actually.Yes(parsedValues);
        }
        catch
        {
            return Actually.No<T>();
        }
    }

    public IMaybe<bool> GetBool(string key)
    {
        if (_boolDic.TryGetValue(key, out var value))
        {
            return value.ToSome();
        }
        // Add cannot hit a duplicate because the lookup above found no entry for this key.
        if (TryGet<bool>(key).TryGetValue(out var retrieved))
        {
            _boolDic.Add(key, retrieved);
            return retrieved.ToSome();
        }
        return Actually.No<bool>();
    }

    public IMaybe<int> GetInt(string key)
    {
        if (_intDic.TryGetValue(key, out var value))
        {
            return value.ToSome();
        }
        if (TryGet<int>(key).TryGetValue(out var retrieved))
        {
            _intDic.Add(key, retrieved);
            return retrieved.ToSome();
        }
        return Actually.No<int>();
    }

    /// <inheritdoc />
    public IMaybe<string> GetString(
        string key)
    {
        if (_stringDic.TryGetValue(key, out var value))
        {
            return value.ToSome();
        }
        if (TryGet<string>(key).TryGetValue(out var retrieved))
        {
            _stringDic.Add(key, retrieved);
            return retrieved.ToSome();
        }
        return Actually.No<string>();
    }

    public IMaybe<IEnumerable<string>> GetStrings(string key)
    {
        if (_stringsDic.TryGetValue(key, out var value))
        {
            return value.ToSome();
        }
        // The value is stored as a JSON array, read back as List<string> and cached under
        // IEnumerable<string>.
        if (TryGet<List<string>>(key).TryGetValue(out var retrieved))
        {
            _stringsDic.Add(key, retrieved);
            return retrieved.ToSome<IEnumerable<string>>();
        }
        return Actually.No<IEnumerable<string>>();
    }

    /// <inheritdoc />
    public void PutBool(
        string key,
        bool value)
    {
        // The comparison reads through GetBool, so a first put may load the stored value; for
        // example, putting true when storage already holds true writes nothing.
        if (GetBool(key).TryGetValue(out var current) &&
            current == value
            ){
            return;
        }

        _boolDic[key] = value;
        _storage.WritePreference(key, s => JsonSerializer.Serialize(s, value));
    }

    /// <inheritdoc />
    public void PutInt(
        string key,
        int value)
    {
        if (GetInt(key).TryGetValue(out var current) && 
            current == value)
        {
            return;
        }
        
        _intDic[key] = value;
        _storage.WritePreference(key, s => JsonSerializer.Serialize(s, value));
    }

    /// <inheritdoc />
    public void PutString(
        string key,
        string value)
    {
        if (GetString(key).TryGetValue(out var current) &&
            current == value)
        {
            return;
        }
        
        _stringDic[key] = value;
        _storage.WritePreference(key, s => JsonSerializer.Serialize(s, value));
    }

    public void PutStrings(
        string key,
        IEnumerable<string> value)
    {
        if (GetStrings(key).TryGetValue(out var current) &&
            current.SequenceEqual(value))        
        {
            return;
        }
        
        // The caller's sequence is cached as given and compared element by element on the next
        // put, so order matters: ["a","b"] and ["b","a"] count as different.
        _stringsDic[key] = value;
        _storage.WritePreference(key, s => JsonSerializer.Serialize(s, value));
    }
}

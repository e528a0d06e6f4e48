/*
 * Remembers, for each user step, whether it is expanded. Entries are keyed by the short guid form
 * of the step id and stored as one JSON dictionary under a single preference key. The dictionary
 * is loaded lazily on first use and then cached. PutExpandState updates the cache and rewrites the
 * whole dictionary, while ClearExpandedStates writes an empty one. A step with no stored entry, or
 * any failure to read the stored data, falls back to the UserStepExpandedPerDefault preference.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

using Framework.Util;
using Persistence;
using Presenter.Preferences;
using System.Text.Json;

public class UserStepExpandedProvider : IUserStepExpandedProvider
{
    private readonly IPreferencesStorage _preferencesStorage;
    private readonly IPreferences _preferences;

    private readonly string UserStepsExpandedKey = "UserStepsExpanded";
    private IMaybe<IDictionary<string, bool>> _storedValues = Actually.No<IDictionary<string, bool>>();

    public UserStepExpandedProvider(IPreferencesStorage preferencesStorage, IPreferences preferences)
    {
        _preferencesStorage = preferencesStorage;
        _preferences = preferences;
    }

    public bool IsExpanded(Guid id)
    {
        // While nothing is cached, each call tries storage again, so a missing preference is
        // re-checked on every call.
        if (_storedValues.IsNone())
        {
            _storedValues = GetStoredValues();
        }

        if (_storedValues.TryGetValue(out var dictionary) && dictionary.TryGetValue(id.ToShortGuid(), out var isExpanded))
        {
            return isExpanded;
        }
        else
        {
            return _preferences.UserStepExpandedPerDefault;
        }
    }

    /// <summary>
    /// Any exception, including one from malformed JSON, is swallowed and treated as having no
    /// stored values.
    /// </summary>
    private IMaybe<IDictionary<string, bool>> GetStoredValues()
    {
        try
        {
            if (!_preferencesStorage.HasPreference(UserStepsExpandedKey))
            {
                return Actually.No<IDictionary<string, bool>>();
            }

            using var stream = _preferencesStorage.ReadPreference(UserStepsExpandedKey);
            var result = JsonSerializer.Deserialize<IDictionary<string, bool>>(stream);

            return result is not null ? Actually.Yes(result) : Actually.No<IDictionary<string, bool>>();
        }
        catch
        {
            return Actually.No<IDictionary<string, bool>>();
        }
    }

    public void PutExpandState(Guid id, bool expandedState)
    {
        if (_storedValues.IsNone())
        {
            _storedValues = GetStoredValues();
        }

        // When nothing is stored yet, an empty dictionary is cached so the first change can be
        // recorded and written.
        if (_storedValues.IsNone())
        {
            _storedValues = new Maybe<IDictionary<string, bool>>(new Dictionary<string, bool>());
        }

        if (!_storedValues.TryGetValue(out var stored))
        {
            return;
        }

        // Every update writes the whole dictionary, not just the changed entry.
        if (stored.ContainsKey(id.ToShortGuid()))
        {
            stored[id.ToShortGuid()] = expandedState;
        }
        else
        {
            stored.Add(id.ToShortGuid(), expandedState);
        }

        // Serializes synchronously inside the callback, so the write is complete when
        // WritePreference returns.
        _preferencesStorage.WritePreference(UserStepsExpandedKey, s => { JsonSerializer.Serialize(s, stored); });
    }

    public void ClearExpandedStates()
    {
        if (_storedValues.TryGetValue(out var storedResult))
        {
            storedResult.Clear();
        }
        // If the dictionary was never loaded, the cache stays empty and the next read loads this
        // empty dictionary from storage.
        _preferencesStorage.WritePreference(UserStepsExpandedKey, s => {
            JsonSerializer.Serialize(s, new Dictionary<string, bool>());
        });
    }
}

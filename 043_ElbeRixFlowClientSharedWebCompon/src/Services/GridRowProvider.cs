/*
 * Stores a rows-per-page count for each grid, keyed by the short-guid form of its Guid, and falls
 * back to the general NumberOfGridRows preference when a grid has none. The whole map lives under
 * one storage key as a JSON object. It is loaded lazily into _storedValues on the first get or
 * put, changed in memory, and rewritten in full after each put.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.SharedWebComponents.Persistence;
using ElbeRix.Framework.Util;

 namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

 public class GridRowProvider : IGridRowProvider
 {
     /// <summary>
     /// None means not loaded yet; a missing or unreadable stored map leaves it None, so each later
     /// get tries storage again.
     /// </summary>
     private IMaybe<IDictionary<string, int>> _storedValues = new None<IDictionary<string, int>>();
     private readonly IPreferencesStorage _preferencesStorage;
     private readonly IPreferences _preferences;
     private readonly string GridRowsPerPageKey = "GridsRowsPerPage";
    
     public GridRowProvider(IPreferencesStorage preferencesStorage, IPreferences preferences)
     {
        _preferencesStorage = preferencesStorage;
        _preferences = preferences;
     }

     public int GetRowsPerPage(Guid id)
     {
        if (_storedValues.IsNone())
        {
            _storedValues = GetStoredValues();
        }

        if (_storedValues.TryGetValue(out var stored) &&
            stored.TryGetValue(id.ToShortGuid(), out var rowsPerPage))
        {
            return rowsPerPage;
        }

        return _preferences.NumberOfGridRows;
     }

     /// <summary>
     /// A missing key, a read or parse error and a JSON null all end as None, so damaged data looks
     /// the same as no data.
     /// </summary>
     private IMaybe<IDictionary<string, int>> GetStoredValues()
     {
        try
        {
            if (!_preferencesStorage.HasPreference(GridRowsPerPageKey))
            {
                return Actually.No<IDictionary<string, int>>(); 
            }   

            using Stream storedPreference = _preferencesStorage.ReadPreference(GridRowsPerPageKey);
            IDictionary<string, int>? parsedValues
                = JsonSerializer.Deserialize<IDictionary<string, int>>(storedPreference);
            return parsedValues == null ? Actually.No<IDictionary<string, int>>() : Actually.Yes(parsedValues);
        }
        catch
        {
            return Actually.No<IDictionary<string, int>>();
        }
     }

     public void PutRowsPerPage(Guid id, int rowsPerPage)
     {
        if (this._storedValues.IsNone())
        {
            _storedValues = GetStoredValues();
        }

        if (_storedValues.IsNone())
        {
            // With nothing stored, an empty map is started so the first put creates the stored
            // object with one entry.
            _storedValues = new Maybe<IDictionary<string,int>>(new Dictionary<string, int>());
        }

        if (!_storedValues.TryGetValue(out var stored))
        {
            return;
        }

        // Update
        if (stored.ContainsKey(id.ToShortGuid()))
        {
            stored[id.ToShortGuid()] = rowsPerPage;
        }
        // Insert
        else
        {
            stored.Add(id.ToShortGuid(), rowsPerPage);
        }

        _preferencesStorage.WritePreference(GridRowsPerPageKey, s => JsonSerializer.Serialize(s, stored));
     }

     public void ClearRowsPerPage()
     {
        if (_storedValues.TryGetValue(out var stored))
        {
            stored.Clear();
        }

        // Storage is emptied even if the map was never loaded, and a cached map is cleared in
        // place, so later gets return the general default.
        _preferencesStorage.WritePreference(GridRowsPerPageKey, s => JsonSerializer.Serialize(s, new Dictionary<string, int>()));
     }
 }

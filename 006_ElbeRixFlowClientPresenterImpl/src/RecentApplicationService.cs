/*
 * Keeps up to five recently used app ids, stored as strings in the settings store under a key
 * built from the environment key. The list is loaded once in the constructor and written back
 * after every AddRecent.
 */
using ElbeRix.Flow.Client.Presenter.Settings;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using Client.Core;
using Client.Glossary;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public class RecentApplicationService : IRecentApplicationService
{
    /// <summary>
    /// Returns a snapshot in reverse order, so the most recently added id comes first.
    /// </summary>
    public IEnumerable<AppId> RecentApps => _recentApps.ToImmutableList().Reverse();

    const string RecentKey = "RecentApps";

    private readonly ISettingsStore _settingsStore;
    private readonly UniqueEnvironmentKey _uniqueKey;
    private readonly List<AppId> _recentApps = new();

    private const int MaxCount = 5;

    public RecentApplicationService(ISettingsStore settingsStore, UniqueEnvironmentKey uniqueKey)
    {
        _settingsStore = settingsStore;
        _uniqueKey = uniqueKey;

        if (_settingsStore.GetStrings(KeyCombination()).TryGetValue(out var appIds))
        {
            _recentApps = appIds.Select(x => new AppId(Guid.Parse(x))).ToList();
        }
    }
    
    public ValueTask AddRecent(AppId appId)
    {
        // Removing first moves a repeated id to the end instead of adding it twice. For example,
        // adding f to [a,b,c,d,e] evicts a and gives [b,c,d,e,f], while adding b gives
        // [a,c,d,e,b].
        _recentApps.Remove(appId);

        if (_recentApps.Count >= MaxCount)
        {
            _recentApps.RemoveAt(0);
        }
        
        _recentApps.Add(appId);
        _settingsStore.PutStrings(KeyCombination(), _recentApps.Select(x=>x.ToString()));
        
        return ValueTask.CompletedTask;
    }

    private string KeyCombination() => $"{_uniqueKey}-{RecentKey}";
}

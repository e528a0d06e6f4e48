/*
 * Keeps the set of favorite app ids for one environment key. The set is loaded from the settings
 * store at construction, and the whole set is written back after each change. Toggling adds or
 * removes an id and persists the set under a key that combines the environment key with a fixed
 * suffix. Each subscribed listener is then awaited in turn. A single semaphore guards the listener
 * set, so subscribing or unsubscribing waits while a notification is running.
 */
using Client.Core;
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Settings;
using System.Collections.Immutable;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public class FavoriteService : IFavoriteService
{
    private const string FavoriteKey = "FavoriteApps";

    private readonly ISettingsStore _settingsStore;
    private readonly UniqueEnvironmentKey _uniqueKey;
    private readonly HashSet<AppId> _favoriteApps = new HashSet<AppId>();
    private readonly HashSet<IFavoritesChangedListener> _subscribers = new HashSet<IFavoritesChangedListener>();
    
    private readonly SemaphoreSlim _subscriberSemaphore = new SemaphoreSlim(1, 1);


    public FavoriteService(ISettingsStore settingsStore, UniqueEnvironmentKey uniqueKey)
    {
        _settingsStore = settingsStore;
        _uniqueKey = uniqueKey;
        if (_settingsStore.GetStrings(KeyCombination()).TryGetValue(out var favorites))
        {
            // Each stored string must parse as a Guid, otherwise Guid.Parse throws and
            // construction fails. When nothing is stored, the set starts empty.
            _favoriteApps = favorites.Select(x => new AppId(Guid.Parse(x))).ToHashSet();
        }
    }

    public bool IsFavorized(AppId appId)
    {
        return _favoriteApps.Contains(appId);
    }

    public ImmutableHashSet<AppId> FavoriteApps => _favoriteApps.ToImmutableHashSet();

    public async Task ToggleFavorite(AppId appId)
    {
        if (IsFavorized(appId))
        {
            await RemoveFavorite(appId);
        }
        else
        {
            await AddFavorite(appId);
        }
    }

    public void SubscribeToChanges(IFavoritesChangedListener listener)
    {
        _subscriberSemaphore.Wait();
        try
        {
            _subscribers.Add(listener);
        }
        finally
        {
            _subscriberSemaphore.Release();
        }
    }
    

    public void UnsubscribeToChanges(IFavoritesChangedListener listener)
    {
        _subscriberSemaphore.Wait();
        try
        {
            _subscribers.Remove(listener);
        }
        finally
        {
            _subscriberSemaphore.Release();
        }
    }

    private async Task AddFavorite(AppId appId)
    {
        // A failed Add means the id was already present; returning early skips both the save and
        // the notification.
        if (!_favoriteApps.Add(appId))
        {
            return;
        }

        _settingsStore.PutStrings(KeyCombination(), _favoriteApps.Select(x => x.ToString()));
        await NotifySubscribers(new FavoritesChangedEvent(appId, true));
    }

    private async Task RemoveFavorite(AppId appId)
    {
        if (!_favoriteApps.Remove(appId))
        {
            return;
        }

        _settingsStore.PutStrings(KeyCombination(), _favoriteApps.Select(x => x.ToString()));
        await NotifySubscribers(new FavoritesChangedEvent(appId, false));
    }

    private async Task NotifySubscribers(FavoritesChangedEvent changedEvent)
    {
        await _subscriberSemaphore.WaitAsync();
        try
        {
            // Listeners run one at a time, each awaited before the next. An exception from one
            // listener stops the rest and reaches the caller of ToggleFavorite after the semaphore
            // is released.
            foreach (var subscriber in _subscribers)
            {
                await subscriber.OnFavoritesChanged(changedEvent);
            }
        }
        finally
        {
            _subscriberSemaphore.Release();
        }
    }

    private string KeyCombination()
    {
        // For example, an environment key that formats as env1 yields the key env1-FavoriteApps.
        return $"{_uniqueKey}-{FavoriteKey}";
    }
}

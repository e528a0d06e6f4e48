/*
 * Tracks favorite app ids, toggles them asynchronously and notifies subscribed listeners.
 * FavoriteApps is immutable, so a snapshot a caller holds never changes.
 */
using Client.Glossary;

using System.Collections.Immutable;
using ElbeRix.Flow.Client.Presenter.Settings;

namespace ElbeRix.Flow.Client.Presenter;

public interface IFavoriteService
{
    bool IsFavorized(AppId appId);
    ImmutableHashSet<AppId> FavoriteApps { get; }
    Task ToggleFavorite(AppId appId);
    void SubscribeToChanges(IFavoritesChangedListener listener);
    void UnsubscribeToChanges(IFavoritesChangedListener listener);
}

public interface IFavoritesChangedListener
{
    Task OnFavoritesChanged(FavoritesChangedEvent e);
}

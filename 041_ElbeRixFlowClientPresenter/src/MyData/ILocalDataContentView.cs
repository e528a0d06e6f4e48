/*
 * View for one app's local data: initialized with the app title and an immutable resource list,
 * then updated one item or many at a time, with a contextual menu and busyness.
 */
using System.Collections.Immutable;
using ElbeRix.Flow.Client.Presenter.MyData.Contextual.LocalData;

namespace ElbeRix.Flow.Client.Presenter.MyData;

public interface ILocalDataContentView
{
    void Initialize(string appTitle, ImmutableList<LocalDataResource> preloadData);
    void UpdateItem(LocalDataResource resource);
    void UpdateItems(ImmutableList<LocalDataResource> localDataResource);
    void OpenContextualMenu(LocalDataResourceContextualMenu menu);
    void SetBusyness(bool status);
}

/*
 * View contract that receives one local-data resource together with the list of menu items to show
 * for it.
 */
namespace ElbeRix.Flow.Client.Presenter.MyData.Contextual.LocalData;

public interface ILocalDataResourceContextualMenuView
{
    void Initialize(LocalDataResource localDataResource, List<LocalDataResourceContextualMenuItem> menuItems);
}

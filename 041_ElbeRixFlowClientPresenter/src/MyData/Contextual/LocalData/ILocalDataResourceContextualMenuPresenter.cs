/*
 * Presenter contract for a local-data resource's contextual menu, tied to its view through
 * IPagePresenter, with one action that takes the resource whose preload data is downloaded.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter.MyData.Contextual.LocalData;

public interface ILocalDataResourceContextualMenuPresenter : IPagePresenter<ILocalDataResourceContextualMenuView>
{
    IPresenterAction OnInitialize { get; }

    IPresenterAction<LocalDataResource> OnStartDownloadPreloadData { get; }
}

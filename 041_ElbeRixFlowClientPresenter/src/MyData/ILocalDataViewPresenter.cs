/*
 * Presenter for the local data app list, bound to ILocalDataView: initialize, start downloading,
 * and an app click that carries its AppId.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter.MyData;

public interface ILocalDataViewPresenter : IPagePresenter<ILocalDataView>, IViewPresenter<ILocalDataView>
{
    IPresenterAction OnInitialize { get; }
    IPresenterAction OnStartDownloadingLocalDataResources { get; }
    IPresenterAction<global::Client.Glossary.AppId> OnAppClicked { get; }
}

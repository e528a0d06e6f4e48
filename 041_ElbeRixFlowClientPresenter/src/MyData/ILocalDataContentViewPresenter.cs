/*
 * Presenter for one app's local data screen, bound to ILocalDataContentView; the per-resource
 * download and contextual menu actions take a LocalDataResource, while initialize and download-all
 * take none.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter.MyData;

public interface ILocalDataContentViewPresenter : IPagePresenter<ILocalDataContentView>, IViewPresenter<ILocalDataContentView>
{
    IPresenterAction OnInitialize { get; }
    IPresenterAction OnDownloadAllLocalDataResources { get; }
    IPresenterAction<LocalDataResource> OnDownloadLocalDataResource {get; }
    IPresenterAction<LocalDataResource> OnOpenContextualMenu { get; }
}

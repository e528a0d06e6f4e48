/*
 * Presenter for the My Data screen, bound to IMyDataView, with only an initialize action.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter.MyData;

public interface IMyDataViewPresenter : IPagePresenter<IMyDataView>, IViewPresenter<IMyDataView>
{
    IPresenterAction OnInitialize { get; }
}

/*
 * Initializes the My Data page by asking the querist whether preload data and sync work data exist
 * and passing both flags to the view.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter.MyData;

public class MyDataViewPresenter : PagePresenter<IMyDataView>, IMyDataViewPresenter
{
        private readonly IMyDataViewQuerist _querist;

        public MyDataViewPresenter(
                IMyDataViewQuerist querist,
                IUIThreadRunner runner,
                PresenterActionFactory presenterActionFactory
        ) : base(runner, presenterActionFactory)
        {
                _querist = querist;

                OnInitialize = CreateAction(Initialize);
        }

        public IPresenterAction OnInitialize { get; }
        
        private async Task Initialize()
        {
                var hasSyncWorkData = await _querist.HasSyncWorkData();
                // HasSyncWorkData is awaited before posting, while HasPreloadData is called inside
                // the posted callback, so it is evaluated when that callback runs.
                View.Post(view => view.Initialize(_querist.HasPreloadData(), hasSyncWorkData));
        }
}

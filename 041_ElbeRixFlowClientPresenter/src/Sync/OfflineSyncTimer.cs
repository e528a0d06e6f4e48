/*
 * Forwards ticks of an offline timer to the home view while a view is attached. Start stores the
 * view and starts the timer with OnTick, and Stop clears the view and stops the timer. Each tick
 * that finds a view asks the attention invoker to act on it through the UI thread runner.
 */
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Sync
{
    public class OfflineSyncTimer
    {
        private readonly IUIThreadRunner _uiThreadRunner;
        private readonly IOfflineAttentionInvoker _invoker;
        private readonly IOfflineTimer _timer;
        private IMaybe<IHomeView> _view = Actually.No<IHomeView>();

        public OfflineSyncTimer(IUIThreadRunner uiThreadRunner
            , IOfflineTimer offlineTimer
            , IOfflineAttentionInvoker invoker)
        {
            _uiThreadRunner = uiThreadRunner;
            _invoker = invoker;
            _timer = offlineTimer;
        }

        public void Start(IHomeView view)
        {
            _view = Actually.Yes(view);
            _timer.Start(OnTick);
        }

        public void Stop()
        {
            _view = Actually.No<IHomeView>();
            _timer.Stop();
        }

        /// <summary>
        /// A tick that arrives after Stop sees no view and does nothing.
        /// </summary>
        private void OnTick()
        {
            _view.IfSome(
                view => _uiThreadRunner.Run(() => _invoker.InvokeAttention(view))
            );
        }
    }
}

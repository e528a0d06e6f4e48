using System;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared.SessionService
{
    public class SessionTimer : ISessionTimer
    {
        private Timer _runningTimer;
        private readonly TimeSpan _dueOperationInterval;
        private readonly TimeSpan _postOperationInterval;

        public SessionTimer(TimeSpan dueOperationInterval, TimeSpan postOperationInterval)
        {
            _dueOperationInterval = dueOperationInterval;
            _postOperationInterval = postOperationInterval;
        }

        /// <summary>
        /// Only the first Start creates a timer; later calls are ignored, even with a different
        /// func. Cancelling the token source stops the timer.
        /// </summary>
        public void Start(Func<Task> func, CancellationTokenSource tokenSource)
        {
            if (_runningTimer == null)
            {
                var timer = new Timer(_ => func(), tokenSource, _dueOperationInterval, _postOperationInterval);
                _runningTimer = timer;
                tokenSource?.Token.Register(() =>
                {
                    timer.Dispose();
                    Interlocked.CompareExchange(ref _runningTimer, null, timer);
                });
            }
        }
    }
}

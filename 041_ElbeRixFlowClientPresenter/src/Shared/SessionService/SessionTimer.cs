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
        /// func. The token source is only passed as timer state and is never checked.
        /// </summary>
        public void Start(Func<Task> func, CancellationTokenSource tokenSource)
        {
            if (_runningTimer == null)
                _runningTimer = new Timer(_ => func(), tokenSource, _dueOperationInterval, _postOperationInterval);
        }
    }
}

/*
 * Starts running an asynchronous function, with a token source supplied that can cancel it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared.SessionService
{
    public interface ISessionTimer
    {
        void Start(Func<Task> func, CancellationTokenSource tokenSource);
    }
}

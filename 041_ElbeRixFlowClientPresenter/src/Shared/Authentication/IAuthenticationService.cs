/*
 * Runs authentication with start, end and async error callbacks; RequiresAuthentication says
 * whether it is needed at all.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared.Authentication
{
    public interface IAuthenticationService
    {
        Task<AuthenticationStatus> Authenticate(Action onStarting, Action onEnded, Func<Exception, Task> onError);
        bool RequiresAuthentication();
    }
}

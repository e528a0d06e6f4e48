using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared.Authentication
{
    public interface IAuthenticationService
    {
        /// <summary>
        /// preAuthenticate runs before and onComplete after authentication; exceptions go to
        /// onException.
        /// </summary>
        Task<AuthenticationStatus> Authenticate(Action preAuthenticate, Action onComplete, Func<Exception, Task> onException);
        bool RequiresAuthentication();
    }
}

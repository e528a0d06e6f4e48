/*
 * Wraps another logout invoker: starting OnLogOut first awaits the OpenID logout at the app
 * source, then starts the inner invoker's logout.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public class OpenIdLogoutInvoker : ILogOutInvoker
    {
        private readonly IAppSource _appSource;
        private readonly ILogOutInvoker _inner;

        public OpenIdLogoutInvoker(IAppSource appSource, ILogOutInvoker inner)
        {
            _appSource = appSource;
            _inner = inner;
            OnLogOut = new CommandStarter(new Command(LogOut));
        }

        private async Task LogOut()
        {
            // If this throws, the inner logout is not started.
            await _appSource.LogoutOpenId();
            _inner.OnLogOut.Start();
        }

        public IStartableCommand OnLogOut { get; }
    }
}

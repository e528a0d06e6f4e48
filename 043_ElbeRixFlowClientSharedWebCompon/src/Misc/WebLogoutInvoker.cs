/*
 * Gives a startable logout command.
 */
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.SharedWebComponents.Misc
{
    public class WebLogoutInvoker : ILogOutInvoker
    {
        private readonly IAppSource _appSource;
        private readonly INavigationManager _navigationManager;

        public WebLogoutInvoker(IAppSource appSource, INavigationManager navigationManager)
        {
            // The command is built before the fields are set. This works because LogOut runs only
            // when the command is started.
            OnLogOut = new CommandStarter(new Command(LogOut));
            _appSource = appSource;
            _navigationManager = navigationManager;
        }

        public IStartableCommand OnLogOut { get; }

        private Task LogOut()
        {
            // Navigation to the login page is requested first, and the logout task is then
            // returned for the command to await.
            _navigationManager.Navigate("login");
            return _appSource.Logout();
        }
    }
}

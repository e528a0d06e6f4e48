using Android.Content;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Shared;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Logout
{
    /// <summary>
    /// Logs out by broadcasting the logout intent and then awaiting the app source's logout. This
    /// is exposed as a startable command through OnLogOut.
    /// </summary>
    public class LogoutBroadcastSender : ILogOutInvoker
    {
        private readonly Context _context;
        private readonly IAppSource _appSource;

        public LogoutBroadcastSender(Context context, IAppSource appSource)
        {
            _context = context;
            _appSource = appSource;

            OnLogOut = new CommandStarter(new Command(LogOut));
        }

        public IStartableCommand OnLogOut { get; }

        private async Task LogOut()
        {
            // The broadcast goes out before the app source logout is awaited, so receivers are
            // told even if that logout later fails.
            _context.SendBroadcast(new Intent(LogoutActionConst.LogoutAction));
            await _appSource.Logout();
        }
    }
}

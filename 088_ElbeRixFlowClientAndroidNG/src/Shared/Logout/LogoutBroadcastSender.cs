/*
 * Exposes logout as a startable command that first broadcasts the logout action, limited to this
 * app's package, and then awaits the app source's logout. Because sending comes first, the
 * broadcast goes out even if the app source's logout then fails.
 */
using Android.Content;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Logout;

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
        var intent = new Intent(LogoutActionConst.LogoutAction);
        intent.SetPackage(_context.PackageName);
        _context.SendBroadcast(intent);

        await _appSource.Logout();
    }
}

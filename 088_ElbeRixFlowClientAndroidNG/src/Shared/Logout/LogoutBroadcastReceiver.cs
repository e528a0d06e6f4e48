/*
 * On any received broadcast, moves the logged-in view to the login view without checking the
 * intent's action. It then aborts the broadcast, so that when the broadcast is ordered, receivers
 * of lower priority do not get it.
 */
using Android.Content;
using ElbeRix.Flow.Client.Presenter;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Logout;

internal class LogoutBroadcastReceiver : global::Android.Content.BroadcastReceiver
{
    private readonly ILoggedInView _loggedInView;

    public LogoutBroadcastReceiver(ILoggedInView loggedInView)
    {
        _loggedInView = loggedInView;
    }

    public override void OnReceive(Context? context, Intent? intent)
    {
        _loggedInView.TransitionToLoginView();
        InvokeAbortBroadcast();
    }
}

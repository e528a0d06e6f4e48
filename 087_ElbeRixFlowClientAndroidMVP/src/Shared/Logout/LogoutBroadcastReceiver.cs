/*
 * Receives the logout broadcast and sends the logged-in view back to the login view.
 */
using Android.Content;
using ElbeRix.Flow.Client.Presenter;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Logout
{
    internal class LogoutBroadcastReceiver : BroadcastReceiver
    {
        private readonly ILoggedInView _loggedInView;

        public LogoutBroadcastReceiver(ILoggedInView loggedInView)
        {
            _loggedInView = loggedInView;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            _loggedInView.TransitionToLoginView();
            // Aborting stops the ordered broadcast here, so lower-priority receivers of the same
            // action never get it.
            InvokeAbortBroadcast();
        }
    }
}

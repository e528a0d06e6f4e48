/*
 * Lets this activity serve as a credential-request viewer by passing itself to a receiver for the
 * credential request broadcast action, registered only between resume and pause. ShowBasicForm
 * puts the basic authentication dialog on screen.
 */
using AndroidX.AppCompat.App;
using Android.Content;
using Android.OS;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Android.NG.Shared.Network;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public class AuthenticateActivity : BaseActivity, IRequestCredentialViewer
    {
        private CredentialRequestBroadcastReceiver? _credentialRequestBroadcastReceiver;

        /// <summary>
        /// Credential requests are only received while in the foreground: a fresh receiver
        /// registers on every resume and is unregistered on pause.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            _credentialRequestBroadcastReceiver = new CredentialRequestBroadcastReceiver(this);
            RegisterReceiver(_credentialRequestBroadcastReceiver, new IntentFilter(CredentialRequestActionConst.CredentialRequestAction));
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Unregisters the instance created by the last OnResume, so pause and resume must stay
            // paired.
            UnregisterReceiver(_credentialRequestBroadcastReceiver);
        }

        public void ShowBasicForm()
        {
            var basicAuthDialog = BasicAuthenticationDialogFragment.NewInstance();
            // The dialog is added to the support fragment manager under the tag "basicAuthForm".
            basicAuthDialog.Show(SupportFragmentManager, "basicAuthForm");
        }
    }
}

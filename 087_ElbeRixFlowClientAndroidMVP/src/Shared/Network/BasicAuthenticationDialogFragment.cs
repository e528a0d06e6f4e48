/*
 * Shows a username and password dialog and hands the entered pair, as basic authentication
 * credentials, to the receiver supplied through Inject. Each text change re-checks both fields to
 * enable or disable the authenticate button. Pressing that button delivers the credentials and
 * closes the dialog, while the cancel button closes it without delivering anything. The fragment
 * instance is retained across configuration changes.
 */
using Android.Views;
using Android.Widget;
using Android.Text;
using Android.OS;
using Google.Android.Material.Button;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using AndroidX.Fragment.App;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Network
{
    public class BasicAuthenticationDialogFragment : DialogFragment
    {
        /// <summary>
        /// Stays null until Inject is called; Authenticate then closes the dialog without
        /// delivering anything.
        /// </summary>
        private IRequestCredentialReceiver _requestCredentialReceiver;
        public static BasicAuthenticationDialogFragment NewInstance() => new BasicAuthenticationDialogFragment();
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflates with no parent, so the root's layout parameters are not resolved against a
            // container.
            var view = inflater.Inflate(Resource.Layout.Fragment_Basic_Authentication_Form, null);
            using (var username = view?.FindViewById<TextView>(Resource.Id.basicUsername))
            {
                username.TextChanged += UsernameTextChanged;
                using (var password = view?.FindViewById<TextView>(Resource.Id.basicPassword))
                {
                    password.TextChanged += PasswordTextChanged;

                    using (var authenticateButton = view?.FindViewById<MaterialButton>(Resource.Id.authenticateButton))
                    {
                        authenticateButton.SetOnClickListener(new ActionClickListener(Authenticate));

                        using (var cancelButton = view?.FindViewById<MaterialButton>(Resource.Id.cancelButton))
                        {
                            cancelButton.SetOnClickListener(new ActionClickListener(Dismiss));
                            return view;
                        }
                    }
                }
            }
        }

        private void PasswordTextChanged(object sender, TextChangedEventArgs e) => UpdateAuthButtonEnabledness();
        private void UsernameTextChanged(object sender, TextChangedEventArgs e) => UpdateAuthButtonEnabledness();

        /// <summary>
        /// The button is enabled only when both fields hold at least one character; for example, a
        /// filled username with an empty password leaves it disabled.
        /// </summary>
        private void UpdateAuthButtonEnabledness()
        {
            using (var username = View.FindViewById<TextView>(Resource.Id.basicUsername))
            {
                using (var password = View.FindViewById<TextView>(Resource.Id.basicPassword))
                {
                    using (var authenticateButton = View.FindViewById<MaterialButton>(Resource.Id.authenticateButton))
                    {
                        authenticateButton.Enabled = username.Text.Length > 0 && password.Text.Length > 0;
                    }
                }
            }
        }

        private void Authenticate()
        {
            using (var username = View.FindViewById<TextView>(Resource.Id.basicUsername))
            {
                using (var password = View.FindViewById<TextView>(Resource.Id.basicPassword))
                {
                    // Both fields are read at press time, so the credentials match what is on
                    // screen when the button is tapped.
                    _requestCredentialReceiver?.ReceiveCredential(new BasicAuthenticationCredentials(username.Text, password.Text));
                    Dismiss();
                }
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            ViewInjector.Instance.Inject(this);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            // Both flags are set before base.OnCreate; with Cancelable false, back presses and
            // outside touches do not dismiss the dialog, leaving the cancel button as the way to
            // close it without credentials.
            this.RetainInstance = true;
            this.Cancelable = false;
            base.OnCreate(savedInstanceState);
        }


        public void Inject(IRequestCredentialReceiver requestCredentialReceiver)
        {
            _requestCredentialReceiver = requestCredentialReceiver;
        }

    }
}

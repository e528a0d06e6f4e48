/*
 * Shows a login screen offering username, OpenID Connect and Azure sign-in as the supplied flags
 * allow, and passes user actions on to a presenter. On each resume, an injector hands in the
 * presenter and helpers through Inject, which replaces the browser-open subscription and the
 * presenter enrolment and then starts the presenter's initialize action. Initialize sets up
 * visibility, listeners and the external scanner. Browser-based logins leave through OpenBrowser
 * and come back either as an activity result, where a non-OK result cancels, or as an authenticate
 * deep link passed to the callback handler.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Content.PM;
using Android.Content;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Button;
using Google.Android.Material.TextField;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Dialog;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Values;
using ActionClickListener = ElbeRix.Flow.Client.Android.NG.Shared.Listeners.ActionClickListener;

namespace ElbeRix.Flow.Client.Android.NG.Login
{
    [Activity(Label = "Elberix Flow", Theme = "@style/AppTheme", WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize)]
    public class LoginViewActivity : AuthenticateActivity, ILoginView, ILoginListener, IExternalScannerReceiver, IDeepLinkReceiver
    {
        public ScannerToken ReceiverToken { get; set; }

        private IAuthenticationCallbackHandler _authenticationCallbackHandler;
        private ISubscriber<OpenUrlInfo> _openBrowserSubscriber;
        private ILoginViewPresenter _presenter;
        private IExternalScanner _externalScanner;
        private IDeepLinkService _deepLinkService;

        /// <summary>
        /// Holds the unenroller returned by presenter.Enrol, so that enrolment can be undone on the
        /// next Inject or in OnDestroy.
        /// </summary>
        private readonly SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();
        /// <summary>
        /// Guid.Empty means no browser-open subscription is active, and both Inject and OnDestroy
        /// check for it before unsubscribing.
        /// </summary>
        private Guid _subscribeToken = Guid.Empty;

        private MaterialButton LoginButton
        {
            get { return this.MaterialButton(Resource.Id.loginButton); }
        }

        private MaterialButton AzureButton
        {
            get { return this.MaterialButton(Resource.Id.azureLoginButton); }
        }

        private MaterialButton OpenIdButton
        {
            get { return this.MaterialButton(Resource.Id.openIdLoginButton); }
        }

        private MaterialButton DisconnectButton
        {
            get { return this.MaterialButton(Resource.Id.disconnectButton); }
        }

        private TextInputEditText UserNameField
        {
            get { return this.TextInputEditText(Resource.Id.userNameField); }
        }

        private TextInputLayout UserNameFieldLayout
        {
            get { return this.TextInputLayout(Resource.Id.userNameFieldLayout); }
        }

        private TextView ServerName
        {
            get { return this.TextView(Resource.Id.serverNameValue); }
        }

        private TextView ServerAddress
        {
            get { return this.TextView(Resource.Id.serverAddressValue); }
        }

        private string _userId;

        /// <summary>
        /// Tags the browser or web view login started in OpenBrowser, so OnActivityResult can
        /// ignore results that carry any other request code.
        /// </summary>
        private const int AuthenticateActivityResultCode = 58932;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The layout is set before base.OnCreate, so its views already exist while the base
            // class runs its creation logic.
            SetContentView(Resource.Layout.login_view);

            base.OnCreate(savedInstanceState);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Injection runs on every resume, not once in OnCreate. Each pass first undoes the
            // subscription, enrolment and scanner registration of the pass before it.
            ViewInjector.Instance.Inject(this);

            // Passes this activity to the deep-link service as the receiver for authenticate
            // links, which arrive in Receive; this is skipped when no service has been injected
            // yet.
            _deepLinkService?.Receive(this, DeepLinkType.Authenticate);
        }

        public void Eject()
        {
            this.StartActivityClearStackAndFinish(typeof(ElbeRix.Flow.Client.Android.NG.Unconnected.UnconnectedViewActivity));
        }

        /// <summary>
        /// The order matters: the old subscription and enrolment are removed before the new ones
        /// are made, so repeated resumes leave only one of each, and the initialize action starts
        /// only after _presenter is set.
        /// </summary>
        public void Inject(ILoginViewPresenter presenter, IAuthenticationCallbackHandler authenticationCallbackHandler, ISubscriber<OpenUrlInfo> openBrowserSubscriber, IDeepLinkService deepLinkService)
        {
            _deepLinkService = deepLinkService;
            _authenticationCallbackHandler = authenticationCallbackHandler;
            if (!_subscribeToken.Equals(Guid.Empty))
            {
                _openBrowserSubscriber?.Unsubscribe(_subscribeToken);
            }
            _presenterUnenroller.Do(u => u.Unenrol());
            _openBrowserSubscriber = openBrowserSubscriber;
            _subscribeToken = openBrowserSubscriber.Subscribe(OpenBrowser);

            _presenterUnenroller.Put(presenter.Enrol(this));
            _presenter = presenter;
            _presenter.OnInitialize.Start();
        }

        /// <summary>
        /// Listeners are set again on every call; each SetOnClickListener replaces the previous
        /// one, because a view holds only a single click listener.
        /// </summary>
        public void Initialize(string memorizedUserName, bool canUseOpenIdConnect, bool canUseNormalLogin, bool canUseAzure, string serverName, string serverAddress, IExternalScanner externalScanner)
        {
            _userId = memorizedUserName;

            UserNameFieldLayout.Visibility = canUseNormalLogin ? ViewStates.Visible : ViewStates.Gone;
            LoginButton.Visibility = canUseNormalLogin ? ViewStates.Visible : ViewStates.Gone;
            AzureButton.Visibility = canUseAzure ? ViewStates.Visible : ViewStates.Gone;
            OpenIdButton.Visibility = canUseOpenIdConnect ? ViewStates.Visible : ViewStates.Gone;

            ServerName.Text = serverName;
            ServerName.SetCompoundDrawableColors(Resource.Color.colorPrimary);
            ServerAddress.Text = serverAddress;
            
            // When normal login is off and OpenID Connect is on, the OpenID button gets a dark
            // fill with white icon and text. GetColorStateList with a resource id needs API 23,
            // which is why the version is checked.
            if (!canUseNormalLogin & canUseOpenIdConnect && OperatingSystem.IsAndroidVersionAtLeast(23))
            {
                OpenIdButton.BackgroundTintList = GetColorStateList(Resource.Color.app_button_dark);
                OpenIdButton.IconTint = GetColorStateList(Resource.Color.white);
                OpenIdButton.SetTextColor(GetColorStateList(Resource.Color.white));
            }

            if (canUseNormalLogin)
            {
                // The memorized name fills the field only when the username field is visible.
                SetUserName(memorizedUserName);
            }

            LoginButton.SetOnClickListener(new ActionClickListener(LoginButton_Click));
            AzureButton.SetOnClickListener(new ActionClickListener(OnLoginByAzure));
            OpenIdButton.SetOnClickListener(new ActionClickListener(OnLoginByOpenId));
            DisconnectButton.SetOnClickListener(new ActionClickListener(OnDisconnect));
            UserNameField.SetOnEditorActionListener(new EditActionListener((actionId) =>
            {
                if (actionId == ImeAction.Done || actionId == ImeAction.Unspecified)
                {
                    // Uses _userId, which the text-changed handler keeps current, rather than
                    // reading the field at this moment.
                    OnLogin(_userId);
                }
            }));

            // Unregistering from the earlier scanner first lets Initialize run again without
            // leaving this receiver registered on two scanners.
            _externalScanner?.UnregisterScannerReceiver(this);
            _externalScanner = externalScanner;
            // The receiver is unregistered in OnDestroy, or here when Initialize runs again.
            _externalScanner.RegisterScannerReceiver(this);
            _presenter.OnStarted.Run(InitializationMode());
        }

        private void SetUserName(string name)
        {
            // An empty name disables the login button. The selection puts the cursor after the
            // text, for example at position 3 after "abc".
            LoginButton.Enabled = name.Length > 0;
            UserNameField.Text = name;
            UserNameField.SetSelection(UserNameField.Text.Length);
        }

        protected override void OnDestroy()
        {
            // Teardown runs after base.OnDestroy. A null _externalScanner, when Initialize never
            // ran, is skipped.
            base.OnDestroy();

            _presenterUnenroller.Do(u => u.Unenrol());
            _externalScanner?.UnregisterScannerReceiver(this);

            if (!_subscribeToken.Equals(Guid.Empty))
            {
                _openBrowserSubscriber?.Unsubscribe(_subscribeToken);
            }
        }

        public override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            UserNameField.TextChanged += OnUserNameFieldTextChanged;
        }

        void LoginButton_Click()
        {
            OnLogin(_userId);
        }

        void OnUserNameFieldTextChanged(object sender, TextChangedEventArgs e)
        {
            // Every keystroke updates _userId, informs the presenter, and enables the login button
            // only when the id is non-empty.
            _userId = e.Text.ToString();
            OnUserIdChanged(_userId);
            LoginButton.Enabled = _userId.Length > 0;
        }

        /// <summary>
        /// The user id, the bearer token (empty by default), the login type as an int and the
        /// server address as a string go into extras under the credentials screen's bundle keys.
        /// This activity is not finished here.
        /// </summary>
        public void TransitionToCredentialsView(FlowServerAddress serverAddress, string userId, LoginType type, string bearer = "")
        {
            var intent = new Intent(this, typeof(Login.Credential.CredentialViewActivity));
            var extras = new BundleBuilder()
                .WithString(Credential.CredentialViewBundleKeys.UserIdKey, userId)
                .WithString(Credential.CredentialViewBundleKeys.OidcTokenKey, bearer)
                .WithInt(Credential.CredentialViewBundleKeys.LoginTypeKey, (int)type)
                .WithString(Credential.CredentialViewBundleKeys.ServerAddressKey, serverAddress.ToString())
                .Build();

            intent.PutExtras(extras);
            StartActivity(intent);
        }

        public void TransitionToHomeView()
        {
            this.StartActivityClearStackAndFinish(typeof(ElbeRix.Flow.Client.Android.NG.Home.HomeNavControllerActivity));
        }

        public void TransitionToUnconnectedView()
        {
            this.StartActivityClearStackAndFinish(typeof(ElbeRix.Flow.Client.Android.NG.Unconnected.UnconnectedViewActivity));
        }

        public void OnUserIdChanged(string userId)
        {
            _presenter.OnChangeUserName.Start(userId);
        }

        public void OnLogin(string userId)
        {
            _presenter.OnLoginByUserName.Run(userId);
        }

        public void OnDisconnect()
        {
            _presenter.OnDisconnect.Start(new DialogViewer(this));
        }

        public void OnLoginByOpenId()
        {
            _presenter.OnLoginByOpenId.Run();
        }

        public void OnLoginByAzure()
        {
            _presenter.OnLoginByAzure.Run();
        }

        private void OpenBrowser(OpenUrlInfo url)
        {
            try
            {
                // Private sessions open in the in-app web view activity and others in the browser
                // authentication activity; both report back under AuthenticateActivityResultCode.
                var intent = url.PrivateSession
                    ? WebViewAuthenticationActivity.CreateStartIntent(this, url.Url)
                    : BrowserAuthenticationActivity.CreateStartIntent(this, url.Url);

                StartActivityForResult(intent, AuthenticateActivityResultCode);
            }
            catch (ActivityNotFoundException)
            {
                // An ActivityNotFoundException is rethrown as MissingActivityException with a
                // readable message.
                throw new MissingActivityException("Unable to find a browser with 'Custom tabs' support (Example Chrome).");
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode != AuthenticateActivityResultCode)
            {
                return;
            }

            // Only a non-OK result for this request is acted on. The cancel reason is the
            // StartFailureError extra when it is present, otherwise an empty string, and it is
            // wrapped by ToSome.
            if (resultCode != Result.Ok)
            {
                // We can still fail if the user pressed Back
                _authenticationCallbackHandler?.Cancel((data?.Extras?.ContainsKey("StartFailureError") == true
                    ? data.Extras.GetString("StartFailureError")
                    : String.Empty).ToSome());
            }
        }

        public ScanReceiverResult OnScanReceived(string value)
        {
            // A non-empty scan fills the username field and logs in with the scanned value
            // directly. Null or empty scans start nothing, yet every scan is reported as Handled.
            if (!string.IsNullOrEmpty(value))
            {
                if (UserNameField != null)
                {
                    UserNameField.Text = value;
                }

                OnLogin(value);
            }

            return ScanReceiverResult.Handled;
        }

        /// <summary>
        /// Back does not close the activity; it starts the same disconnect action as the disconnect
        /// button.
        /// </summary>
        public override void OnBackPressed()
        {
            _presenter.OnDisconnect.Start(new DialogViewer(this));
        }

        public void StartOpenIdLogin()
        {
            OnLoginByOpenId();
        }

        public void UpdateBusyness(bool busy)
        {
            // ProgressOverlay comes from the base class, and a null overlay is simply skipped.
            if (busy)
            {
                ProgressOverlay?.Show();
            }
            else
            {
                ProgressOverlay?.Hide();
            }
        }

        public void UpdateUserName(string userName)
        {
            if (UserNameField != null)
            {
                UserNameField.Text = userName;
            }
        }

        public DeepLinkReceiverResult Receive(DeepLinkEvent deepLinkEvent)
        {
            if (deepLinkEvent.Type == DeepLinkType.Authenticate)
            {
                // The full URI string of the link goes to the authentication callback handler.
                // Links of any other type return NotHandled.
                _authenticationCallbackHandler?.HandleAuthenticationResult(deepLinkEvent.Uri.ToString());
                return DeepLinkReceiverResult.Handled;
            }

            return DeepLinkReceiverResult.NotHandled;
        }
    }
}

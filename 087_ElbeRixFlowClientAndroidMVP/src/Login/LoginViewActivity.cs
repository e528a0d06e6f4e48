/*
 * Shows the login screen and forwards each user action to a login presenter, which answers through
 * the ILoginView methods to fill the form, show busyness and move to other screens. On each resume
 * a view injector supplies the presenter, an authentication callback handler, a browser-open
 * subscriber and a deep-link service; Inject then starts the presenter's initialization, and
 * Initialize configures the buttons, registers the external scanner and starts the presenter's
 * OnStarted step. Browser logins open an authentication activity for a result; a failure or cancel
 * returns as an activity result, while an authentication deep link is handed to the callback
 * handler.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using Google.Android.Material.Button;
using Google.Android.Material.TextField;
using Java.Util;
using static Android.App.Application;
using Dialog = Android.App.Dialog;
using JavaString = Java.Lang.String;
using JavaException = Java.Lang.Exception;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Android.MVP.Shared.Network;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Android.MVP.Shared.Dialog;
using Java.Lang;
using Object = Java.Lang.Object;
using ElbeRix.Flow.Client.Android.MVP.Home;
using ElbeRix.Flow.Client.Android.MVP.Unconnected;
using Process = System.Diagnostics.Process;
using Thread = System.Threading.Thread;

namespace ElbeRix.Flow.Client.Android.MVP.Login
{
    [Activity(Label = "Elberix Flow", Theme = "@style/AppTheme", WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
    public class LoginViewActivity : AuthenticateActivity, ILoginView, ILoginListener, IExternalScannerReceiver, IDeepLinkReceiver
    {
        private IAuthenticationCallbackHandler _authenticationCallbackHandler;
        private ISubscriber<OpenUrlInfo> _openBrowserSubscriber;
        private ILoginViewPresenter _presenter;
        private IExternalScanner _externalScanner;
        private IDeepLinkService _deepLinkService;
        /// <summary>
        /// Tracks the current user-name field text, starting from the memorized name; the Login
        /// button and the editor action send this value.
        /// </summary>
        private string _userId;
        /// <summary>
        /// Guid.Empty means no browser subscription is held; any other value is the token to
        /// unsubscribe with before resubscribing or on destroy.
        /// </summary>
        private Guid _subscribeToken = Guid.Empty;

        private MaterialButton LoginButton => this.MaterialButton(Resource.Id.loginButton);
        private MaterialButton AzureButton => this.MaterialButton(Resource.Id.azureLoginButton);
        private MaterialButton OpenIdButton => this.MaterialButton(Resource.Id.openIdLoginButton);
        private MaterialButton DisconnectButton => this.MaterialButton(Resource.Id.disconnectButton);
        private TextInputEditText UserNameField => this.TextInputEditText(Resource.Id.loginUsername);
        private TextInputLayout UserNameFieldLayout => this.TextInputLayout(Resource.Id.loginUsernameLayout);
        private TextView ServerName => this.TextView(Resource.Id.loginServerName);
        private TextView ServerAddress => this.TextView(Resource.Id.loginServerAddress);

        /// <summary>
        /// Keeps the unenroller from the latest presenter Enrol call so OnDestroy can detach this
        /// view.
        /// </summary>
        private readonly SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();

        public ScannerToken ReceiverToken { get; set; }
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The layout is set before base.OnCreate, so the login views already exist when the
            // base activity's creation code runs.
            SetContentView(Resource.Layout.Page_Login);

            base.OnCreate(savedInstanceState);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Injection runs on every resume, not once, so Inject must cope with repeated calls;
            // it replaces the subscription and presenter each time.
            ViewInjector.Instance.Inject(this);

            // Registers this activity as the receiver for authentication deep links, which then
            // arrive through Receive.
            _deepLinkService?.Receive(this, DeepLinkType.Authentication);
        }

        /// <summary>
        /// Request code that marks results from the authentication activity; OnActivityResult
        /// ignores any other code.
        /// </summary>
        private const int AuthenticateActivityResultCode = 58932;

        public void Inject(
            ILoginViewPresenter presenter, 
            IAuthenticationCallbackHandler authenticationCallbackHandler, 
            ISubscriber<OpenUrlInfo> openBrowserSubscriber, 
            IDeepLinkService deepLinkService)
        {
            _deepLinkService = deepLinkService;
            _authenticationCallbackHandler = authenticationCallbackHandler;
            // The previous subscription is dropped before subscribing again, so repeated resumes
            // do not stack OpenBrowser handlers.
            if (!_subscribeToken.Equals(Guid.Empty))
                _openBrowserSubscriber?.Unsubscribe(_subscribeToken);
            _openBrowserSubscriber = openBrowserSubscriber;
            _subscribeToken = openBrowserSubscriber.Subscribe(OpenBrowser);
            // Enrolling links this view to the presenter; the returned unenroller is kept for
            // OnDestroy.
            _presenterUnenroller.Put(presenter.Enrol(this));
            _presenter = presenter;
            _presenter.OnInitialize.Start();
        }

        /// <summary>
        /// Each login method's controls are shown only when that method is allowed, and the server
        /// name and address are filled in.
        /// </summary>
        public void Initialize(string memorizedUserName, bool canUseOpenIdConnect, bool canUseNormalLogin, bool canUseAzure, string serverName, string serverAddress, IExternalScanner externalScanner)
        {
            _userId = memorizedUserName;

            UserNameFieldLayout.Visibility = canUseNormalLogin ? ViewStates.Visible : ViewStates.Gone;
            LoginButton.Visibility = canUseNormalLogin ? ViewStates.Visible : ViewStates.Gone;
            AzureButton.Visibility = canUseAzure ? ViewStates.Visible : ViewStates.Gone;
            OpenIdButton.Visibility = canUseOpenIdConnect ? ViewStates.Visible : ViewStates.Gone;
            ServerName.Text = serverName;
            ServerName.SetCompoundDrawableColors(Resource.Color.black_medium_emphasis);
            ServerAddress.Text = serverAddress;

            // With normal login hidden and OpenID Connect allowed, the OpenID button is restyled
            // with the primary button color lists.
            if (!canUseNormalLogin && canUseOpenIdConnect)
            {
                OpenIdButton.BackgroundTintList = GetColorStateList(Resource.Color.elberix_materialbutton_states);
                OpenIdButton.IconTint = GetColorStateList(Resource.Color.elberix_materialbuttontext_states);
                OpenIdButton.SetTextColor(GetColorStateList(Resource.Color.elberix_materialbuttontext_states));
            }
            
            // The memorized name goes into the field only when the field is shown; _userId keeps
            // it either way.
            if (canUseNormalLogin)
                SetUserName(memorizedUserName);

            // Listeners are set, not added, so a second Initialize call replaces them instead of
            // doubling them.
            LoginButton.SetOnClickListener(new ActionClickListener(LoginButton_Click));
            AzureButton.SetOnClickListener(new ActionClickListener(OnLoginByAzure));
            OpenIdButton.SetOnClickListener(new ActionClickListener(OnLoginByOpenId));
            DisconnectButton.SetOnClickListener(new ActionClickListener(OnDisconnect));
            
            // Pressing Done or a hardware enter key in the user-name field logs in just like the
            // Login button.
            UserNameField.SetOnEditorActionListener(new EditActionListener(actionId =>
            {
                if (actionId == ImeAction.Done || actionId == ImeAction.ImeNull) 
                    OnLogin(_userId);
            }));

            _externalScanner = externalScanner;
            // Scans arrive in OnScanReceived until OnDestroy unregisters this receiver.
            _externalScanner.RegisterScannerReceiver(this);
            
            _presenter.OnStarted.Run(InitializationMode());
        }

        /// <summary>
        /// Login is enabled only for a non-empty name, and the caret moves to the end, e.g. "user1"
        /// puts it at position 5. Setting Text also raises TextChanged once the OnAttachedToWindow
        /// handler is attached.
        /// </summary>
        private void SetUserName(string name)
        {
            LoginButton.Enabled = name.Length > 0;
            UserNameField.Text = name;
            UserNameField.SetSelection(UserNameField.Text.Length);
        }

        /// <summary>
        /// Releases what Inject and Initialize registered: the presenter enrolment, the scanner
        /// receiver and the browser subscription.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            _presenterUnenroller.Do(u => u.Unenrol());
            _externalScanner?.UnregisterScannerReceiver(this);
            
            if (!_subscribeToken.Equals(Guid.Empty))
                _openBrowserSubscriber?.Unsubscribe(_subscribeToken);
        }

        public override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // On each edit this handler updates _userId, notifies the presenter and toggles the
            // Login button.
            UserNameField.TextChanged += OnUserNameFieldTextChanged;
        }

        private void LoginButton_Click()
        {
            OnLogin(_userId);
        }
        
        private void OnUserNameFieldTextChanged(object sender, TextChangedEventArgs e)
        {
            _userId = e.Text.ToString();
            OnUserIdChanged(_userId);
            LoginButton.Enabled = _userId.Length > 0;
        }

        /// <summary>
        /// Starts the credential screen with the user id, the login type as its int value, the
        /// server address string and an OIDC bearer that defaults to an empty string. This activity
        /// is not finished, so it stays on the back stack.
        /// </summary>
        public void TransitionToCredentialsView(FlowServerAddress serverAddress, string userId, LoginType type, string bearer= "")
        {
            Intent intent = new Intent(this, typeof(Credential.CredentialViewActivity));
            Bundle bundle = new BundleBuilder()
                .WithString(Credential.CredentialViewBundleKeys.UserIdKey, userId)
                .WithString(Credential.CredentialViewBundleKeys.OidcTokenKey, bearer)
                .WithInt(Credential.CredentialViewBundleKeys.LoginTypeKey, (int)type)
                .WithString(Credential.CredentialViewBundleKeys.ServerAddressKey, serverAddress.ToString())
                .Build();

            intent.PutExtras(bundle);
            StartActivity(intent);
        }

        public void TransitionToHomeView()
        {
            this.StartActivityClearStackAndFinish(typeof(HomeNavControllerActivity));
        }

        public void TransitionToUnconnectedView()
        {
            this.StartActivityClearStackAndFinish(typeof(UnconnectedViewActivity));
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
            // The dialog viewer is bound to this activity so the presenter can show dialogs on it.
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
        
        /// <summary>
        /// Called through the browser-open subscription: a private session opens the in-app web
        /// view, otherwise a browser activity, and both report back under
        /// AuthenticateActivityResultCode.
        /// </summary>
        private void OpenBrowser(OpenUrlInfo url)
        {
            try
            {
                StartActivityForResult(
                    url.PrivateSession 
                        ? WebViewAuthenticationActivity.CreateStartIntent(this, url.Url)
                        : BrowserAuthenticationActivity.CreateStartIntent(this, url.Url),
                    AuthenticateActivityResultCode);
            }
            catch (ActivityNotFoundException)
            {
                // A missing handler activity is rethrown as MissingActivityException with a
                // message about Custom Tabs support.
                throw new MissingActivityException("Unable to find a browser with 'Custom tabs' support (Example Chrome).");
            }
        }
        
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);  
            // Results for other request codes are left to the base class call above.
            if (requestCode != AuthenticateActivityResultCode) return;
            
            // Only non-Ok results are handled here: the handler is cancelled with the
            // StartFailureError extra if present, else an empty string, wrapped by ToSome. A
            // success arrives instead as a deep link in Receive.
            if ((int)resultCode != (int)Result.Ok)
                _authenticationCallbackHandler?.Cancel((data?.Extras?.ContainsKey("StartFailureError") == true ? data.Extras.GetString("StartFailureError") : string.Empty).ToSome());
        }

        /// <summary>
        /// A non-empty scan fills the user-name field and logs in with the scanned value directly;
        /// null or empty scans are ignored, and Continue is returned either way.
        /// </summary>
        public ScanReceiverResult OnScanReceived(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                if (UserNameField != null)
                    UserNameField.Text = value;

                OnLogin(value);
            }

            return ScanReceiverResult.Continue;
        }

        /// <summary>
        /// Back does not close the screen; it starts the same disconnect flow as the Disconnect
        /// button.
        /// </summary>
        public override void OnBackPressed()
        {
            _presenter.OnDisconnect.Start(new DialogViewer(this));
        }

        /// <summary>
        /// Starts OpenID Connect login without a button press, the same as tapping the OpenID
        /// button.
        /// </summary>
        public void StartOpenIdLogin()
        {
            OnLoginByOpenId();
        }

        public void UpdateBusyness(bool busy)
        {
            if(busy)
                ProgressOverlay.Show();
            else 
                ProgressOverlay.Hide();
        }

        public void UpdateUserName(string userName)
        {
            if (UserNameField != null)
                UserNameField.Text = userName;
        }
        
        /// <summary>
        /// Authentication deep links pass their URI to the callback handler and are marked handled;
        /// other types return Next so another receiver can take them.
        /// </summary>
        public DeepLinkReceiverResult Receive(DeepLinkEvent deepLinkEvent)
        {
            if (deepLinkEvent.Type == DeepLinkType.Authentication)
            {
                _authenticationCallbackHandler.HandleAuthenticationResult(deepLinkEvent.Uri.ToString());
                return DeepLinkReceiverResult.Handled;
            }

            return DeepLinkReceiverResult.Next;
        }
    }
}

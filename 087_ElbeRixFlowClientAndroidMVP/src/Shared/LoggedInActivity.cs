/*
 * Base Android screen for signed-in views. On create it builds the logout and thief broadcast
 * receivers and asks the global view injector to call Inject with its collaborators. While
 * started, it listens for both broadcasts. While resumed, it holds a subscription that opens the
 * authentication page in a browser or web view, and it asks the deep link service for invitation
 * and external-authentication links. Those links and a failed authentication result are passed to
 * the authentication callback handler. During a logout, the logout receiver may outlive OnStop,
 * and OnDestroy then removes it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using ElbeRix.Flow.Client.Android.MVP.Login;
using ElbeRix.Flow.Client.Android.MVP.Shared.Logout;
using ElbeRix.Flow.Client.Android.MVP.Shared.Network;
using ElbeRix.Flow.Client.Android.MVP.Shared.Thief;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Shared {
    public abstract class LoggedInActivity : BaseActivity, ILoggedInView, IDeepLinkReceiver {
        private LogoutBroadcastReceiver _logoutBroadcastReceiver;
        private ThiefBroadcastReceiver _thiefBroadcastReceiver;
        private IThiefState _thiefState;
        private IAuthenticationCallbackHandler _authenticationCallbackHandler;
        private IDeepLinkService _deepLinkService;
        private ISubscriber<OpenUrlInfo> _openBrowserSubscriber;
        private ILoggingOutState _loggingOutState;
        private bool _logoutReceiverRegistered;
        /// <summary>
        /// Request code given to StartActivityForResult and matched in OnActivityResult to
        /// recognise the result of the authentication screen.
        /// </summary>
        private const int AuthenticateActivityResultCode = 63341;

        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            _logoutBroadcastReceiver = new LogoutBroadcastReceiver(this);
            _thiefBroadcastReceiver = new ThiefBroadcastReceiver(new ThiefDialogViewer(this));
            // With the default unassigned injector this call throws, because its Inject overload
            // for LoggedInActivity throws NotImplementedException.
            ViewInjector.Instance.Inject(this);
        }

        protected override void OnResume() {
            base.OnResume();

            // Subscribes again on every resume, so the screen in front opens the browser. The
            // earlier subscription is removed and the new token kept for OnDestroy.
            if (!_subscribeToken.Equals(Guid.Empty)) _openBrowserSubscriber?.Unsubscribe(_subscribeToken);
            // When no subscriber was injected, the token stays Guid.Empty, so the unsubscribes
            // here and in OnDestroy are skipped.
            _subscribeToken = _openBrowserSubscriber?.Subscribe(OpenBrowser) ?? Guid.Empty;
            // Until Inject has run the service is null, so no deep link is requested.
            _deepLinkService?.Receive(this, DeepLinkType.Invitation, DeepLinkType.ExternalAuthenticationSuccessful);
        }

        public void Inject(IAuthenticationCallbackHandler authenticationCallbackHandler, ISubscriber<OpenUrlInfo> openBrowserSubscriber, IDeepLinkService deepLinkService, ILoggingOutState loggingOutState) {
            _loggingOutState = loggingOutState;
            _openBrowserSubscriber = openBrowserSubscriber;
            _deepLinkService = deepLinkService;
            _authenticationCallbackHandler = authenticationCallbackHandler;
            // This first subscription is replaced on the next OnResume, which unsubscribes this
            // token before subscribing again.
            _subscribeToken = openBrowserSubscriber.Subscribe(OpenBrowser);
        }

        private void OpenBrowser(OpenUrlInfo url) {
            try {
                // PrivateSession picks the in-app web view activity; otherwise the browser
                // activity opens the URL.
                StartActivityForResult(url.PrivateSession ? WebViewAuthenticationActivity.CreateStartIntent(this, url.Url) : 
                    BrowserAuthenticationActivity.CreateStartIntent(this, url.Url), AuthenticateActivityResultCode);
            }
            catch (ActivityNotFoundException) {
                // Turns the missing activity into MissingActivityException, so the error carries a
                // message about Custom Tabs support.
                throw new MissingActivityException("Unable to find a browser with 'Custom tabs' support (Example Chrome).");
            }
        }

        protected override void OnActivityResult(int requestCode, [global::Android.Runtime.GeneratedEnum] Result resultCode, Intent data) {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == AuthenticateActivityResultCode) {
                // Any result other than Ok, including a plain cancel, goes to Cancel. It carries
                // the "StartFailureError" extra when present and an empty string otherwise,
                // wrapped by ToSome.
                if (resultCode != Result.Ok) { // Failed
                    _authenticationCallbackHandler?.Cancel((data?.Extras?.ContainsKey("StartFailureError") == true ? data.Extras.GetString("StartFailureError") : string.Empty).ToSome());
                }
            }
        }

        protected override void OnStart() {
            base.OnStart();
            // The flag marks the logout receiver as registered so that OnStop and OnDestroy
            // unregister it only once.
            RegisterReceiver(_logoutBroadcastReceiver, new IntentFilter(LogoutActionConst.LogoutAction));
            _logoutReceiverRegistered = true;
            RegisterReceiver(_thiefBroadcastReceiver, new IntentFilter(ThiefActionConst.ShowThiefAction));
        }

        protected override void OnStop() {
            base.OnStop();
            // While LoggingOut is true, the logout receiver stays registered after stop so a
            // logout broadcast can still reach this activity; the flag remains true for OnDestroy.
            if (_loggingOutState?.LoggingOut != true) { UnregisterReceiver(_logoutBroadcastReceiver); _logoutReceiverRegistered = false; }
            UnregisterReceiver(_thiefBroadcastReceiver);
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            // This covers only the logout case left registered by OnStop. The flag records whether
            // the receiver is still registered, even if LoggingOut changed between stop and destroy.
            if (_logoutReceiverRegistered) { UnregisterReceiver(_logoutBroadcastReceiver); _logoutReceiverRegistered = false; }
            if (!_subscribeToken.Equals(Guid.Empty)) _openBrowserSubscriber?.Unsubscribe(_subscribeToken);
        }

        public void TransitionToLoginView() {
            // ClearTop closes any activities above an existing login screen in the task, and
            // Finish closes this one as well.
            this.StartActivityClearStackAndFinish(typeof(LoginViewActivity));
        }

        public DeepLinkReceiverResult Receive(DeepLinkEvent deepLinkEvent) {
            if (deepLinkEvent.Type == DeepLinkType.Invitation || deepLinkEvent.Type == DeepLinkType.ExternalAuthenticationSuccessful) {
                // The whole deep link URI is handed over as a string for the handler to parse.
                _authenticationCallbackHandler.HandleAuthenticationResult(deepLinkEvent.Uri.ToString());
                return DeepLinkReceiverResult.Processed;
            }
            // Any other link type is declined, and the result says not to log it as an error.
            return DeepLinkReceiverResult.IgnoredDoNotLogError;
        }

        /// <summary>
        /// Guid.Empty means no browser subscription is currently held.
        /// </summary>
        private Guid _subscribeToken = Guid.Empty;
    }
}

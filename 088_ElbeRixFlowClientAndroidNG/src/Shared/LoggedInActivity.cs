/*
 * Base class for screens shown to a logged-in user. It listens for logout and thief broadcasts and
 * runs the browser-based authentication round trip. An OpenUrlInfo published to the injected
 * subscriber starts a WebView or browser activity. A non-OK result from that activity cancels the
 * authentication handler, while an OpenIdLogin deep link is passed to the handler as a URI string.
 * Receivers are built in OnCreate and registered in OnStart, the browser subscription is renewed
 * on each OnResume, and OnStop and OnDestroy undo both. Inject must run before OnResume, or the
 * null-checked subscription and deep-link calls do nothing.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.Content;
using Java.Lang;
using ElbeRix.Flow.Client.Android.NG.Login;
using ElbeRix.Flow.Client.Android.NG.Shared.Logout;
using ElbeRix.Flow.Client.Android.NG.Shared.Thief;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public abstract class LoggedInActivity : BaseActivity, ILoggedInView, IDeepLinkReceiver
    {
        /// <summary>
        /// Created in OnCreate around this activity and registered in OnStart;
        /// _logoutReceiverRegistered records whether it is still registered.
        /// </summary>
        private LogoutBroadcastReceiver _logoutBroadcastReceiver;
        private ThiefBroadcastReceiver _thiefBroadcastReceiver;

        private IThiefState _thiefState;
        private IAuthenticationCallbackHandler? _authenticationCallbackHandler;
        private IDeepLinkService? _deepLinkService;

        /// <summary>
        /// Token of the current OpenBrowser subscription; Guid.Empty means no subscription is held.
        /// </summary>
        private Guid _subscribeToken = Guid.Empty;

        private ISubscriber<OpenUrlInfo>? _openBrowserSubscriber;

        private ILoggingOutState? _loggingOutState;

        private bool _logoutReceiverRegistered;

        /// <summary>
        /// Request code for both authentication activities; OnActivityResult ignores results with
        /// any other code.
        /// </summary>
        private const int AuthenticateActivityResultCode = 63341;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _logoutBroadcastReceiver = new LogoutBroadcastReceiver(this);
            _thiefBroadcastReceiver = new ThiefBroadcastReceiver(new ThiefDialogViewer(this));
            ViewInjector.Instance.Inject(this);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Subscribes again on every resume, so the screen in front opens the browser. The
            // earlier subscription is removed and the new token kept for OnDestroy.
            if (!_subscribeToken.Equals(Guid.Empty))
            {
                _openBrowserSubscriber?.Unsubscribe(_subscribeToken);
            }
            _subscribeToken = _openBrowserSubscriber?.Subscribe(OpenBrowser) ?? Guid.Empty;
            // Hands this activity to the deep-link service as the receiver for OpenIdLogin links,
            // again on every resume.
            _deepLinkService?.Receive(this, DeepLinkType.OpenIdLogin, DeepLinkType.OpenIdLogin);
        }

        public void Inject(IAuthenticationCallbackHandler authenticationCallbackHandler,
            ISubscriber<OpenUrlInfo> openBrowserSubscriber,
            IDeepLinkService deepLinkService,
            ILoggingOutState loggingOutState)
        {
            _loggingOutState = loggingOutState;
            _openBrowserSubscriber = openBrowserSubscriber;
            _deepLinkService = deepLinkService;
            _authenticationCallbackHandler = authenticationCallbackHandler;
            // Subscribes at once; the next OnResume drops this token and subscribes again.
            _subscribeToken = openBrowserSubscriber.Subscribe(OpenBrowser);
        }

        private void OpenBrowser(OpenUrlInfo url)
        {
            try
            {
                // PrivateSession picks the in-app WebView activity, otherwise the browser
                // activity; both report back under AuthenticateActivityResultCode.
                StartActivityForResult(url.PrivateSession
                        ? WebViewAuthenticationActivity.CreateStartIntent(this, url.Url)
                        : BrowserAuthenticationActivity.CreateStartIntent(this, url.Url)
                    , AuthenticateActivityResultCode);
            }
            catch (ActivityNotFoundException)
            {
                // A missing activity to handle the intent is rethrown as MissingActivityException
                // with a readable message.
                throw new MissingActivityException(
                    "Unable to find a browser with 'Custom tabs' support (Example Chrome).");
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent? data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode != AuthenticateActivityResultCode) return;

            // Only failures are handled here; a successful login arrives through Receive. The
            // cancel reason is the StartFailureError extra when present, otherwise an empty
            // string.
            if (resultCode != Result.Ok)
            {
                _authenticationCallbackHandler?.Cancel(
                    (data?.Extras?.ContainsKey("StartFailureError") ?? false
                        ? data.Extras.GetString("StartFailureError")
                        : string.Empty).ToSome());
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            ContextCompat.RegisterReceiver(this, _logoutBroadcastReceiver,
                new global::Android.Content.IntentFilter(LogoutActionConst.LogoutAction), 4);
            _logoutReceiverRegistered = true;
            ContextCompat.RegisterReceiver(this, _thiefBroadcastReceiver,
                new global::Android.Content.IntentFilter(ThiefActionConst.ShowThiefAction), 4);
        }
        protected override void OnStop()
        {
            base.OnStop();
            // While a logout is in progress the logout receiver stays registered after OnStop, and
            // the flag leaves it to OnDestroy to unregister it.
            if (_loggingOutState?.LoggingOut != true)
            {
                this.UnregisterReceiver(_logoutBroadcastReceiver);
                _logoutReceiverRegistered = false;
            }
            // The thief receiver is always unregistered here, matching its registration in
            // OnStart.
            this.UnregisterReceiver(_thiefBroadcastReceiver);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (_logoutReceiverRegistered)
            {
                this.UnregisterReceiver(_logoutBroadcastReceiver);
                _logoutReceiverRegistered = false;
            }
            // Drops the subscription so OpenBrowser is no longer called on this destroyed
            // activity.
            if (!_subscribeToken.Equals(Guid.Empty))
            {
                _openBrowserSubscriber?.Unsubscribe(_subscribeToken);
            }
        }

        public void TransitionToLoginView()
        {
            this.StartActivityClearStackAndFinish(typeof(LoginViewActivity));
        }

        public DeepLinkReceiverResult Receive(DeepLinkEvent deepLinkEvent)
        {
            // Only OpenIdLogin events are consumed, and the whole URI goes to the authentication
            // handler; any other type returns NotHandled.
            if (deepLinkEvent.Type is DeepLinkType.OpenIdLogin or DeepLinkType.OpenIdLogin)
            {
                _authenticationCallbackHandler.HandleAuthenticationResult(deepLinkEvent.Uri.ToString());
                return DeepLinkReceiverResult.Handled;
            }
            
            return DeepLinkReceiverResult.NotHandled;
        }
    }
}

/*
 * Runs an external sign-in page inside a WebView and reports the outcome as the activity result.
 * Inject supplies the authentication state, strings and deep-link service. OnResume loads the
 * start URL once, after rejecting javascript, file and content URLs and wiping web storage, cache,
 * history and cookies. The nested WebViewClient watches for ncflow openid or authenticate links
 * and registers them with the deep-link service. It marks a pending authentication completed and
 * calls CompleteAuth, which sets Ok or Canceled and finishes.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Webkit;
using ElbeRix.Flow.Client.Android.NG.Home;
using ElbeRix.Flow.Client.Android.NG.Shared.Network;
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Shared.Network;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    [Activity(Label = "")]
    public class WebViewAuthenticationActivity : BaseActivity
    {
        private IExternalAuthenticationStrings _strings;
        private IAuthenticationState _authenticationState;
        /// <summary>
        /// Guards OnResume so the page is loaded only once per activity instance, including after a
        /// state restore.
        /// </summary>
        private bool _started;
        private IDeepLinkService _deepLinkService;

        private const string StartedStateKey = "AuthenticationStarted";
        private const string IntentUrlKey = "IntentUrl";
        /// <summary>
        /// Starts empty; while it stays empty, OnResume loads nothing.
        /// </summary>
        private string _startUrl = string.Empty;

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            outState.PutString(IntentUrlKey, _startUrl);
            outState.PutBoolean(StartedStateKey, _started);
        }

        /// <summary>
        /// Only the started flag is read back, so a recreated activity that had already loaded the
        /// page does not load it again.
        /// </summary>
        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            base.OnRestoreInstanceState(savedInstanceState);
            if (savedInstanceState != null && savedInstanceState.ContainsKey(StartedStateKey))
            {
                _started = savedInstanceState.GetBoolean(StartedStateKey);
            }
        }

        /// <summary>
        /// The web view client created in OnResume captures these values, so they should be set
        /// before the first resume that loads a page.
        /// </summary>
        public void Inject(IAuthenticationState authenticationState, IExternalAuthenticationStrings strings, IDeepLinkService deepLinkService)
        {
            _strings = strings;
            _authenticationState = authenticationState;
            _deepLinkService = deepLinkService;
        }

        protected override void OnResume()
        {
            base.OnResume();

            // The flag is set before any failure check, so a missing web view or a rejected URL
            // still counts as started.
            if (_started || string.IsNullOrEmpty(_startUrl)) return;
            _started = true;

            var webView = FindViewById<WebView>(Resource.Id.xamarin_flow_web_view);

            // A missing web view ends the activity as Canceled, with the reason under the
            // StartFailureError extra.
            if (webView == null)
            {
                var result = new Intent();
                result.PutExtra("StartFailureError", "Could not find the web view");
                SetResult(Result.Canceled, result);
                Finish();
                return;
            }

            // When we receive data from the server we could receive a javascript url.

            if (_startUrl.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase) ||
                _startUrl.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ||
                _startUrl.StartsWith("content://", StringComparison.OrdinalIgnoreCase))
            {
                var result = new Intent();
                result.PutExtra("StartFailureError", "None allowed URL used");
                SetResult(Result.Canceled, result);
                Finish();
                return;
            }

            // Configure security settings
            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.AllowFileAccess = false;
            webView.Settings.AllowContentAccess = false;
            webView.Settings.DomStorageEnabled = true; // Required for modern web features
            webView.Settings.SaveFormData = false; // Disable form autofill for security
            webView.Settings.MixedContentMode = MixedContentHandling.NeverAllow; // Block mixed content

            // CompleteAuth is passed as the finish callback that the client invokes when it sees
            // an ncflow link.
            webView.SetWebViewClient(new HybridWebViewClient(_authenticationState, _deepLinkService, CompleteAuth));

            // Storage, cache, history and cookies are wiped before loading, so the sign-in page
            // starts with no state from earlier sessions.
            var storage = WebStorage.Instance;
            storage?.DeleteAllData();

            webView.ClearCache(true);
            webView.ClearHistory();

            ClearCookies(this);

            webView.LoadUrl(_startUrl);
        }

        #pragma warning disable CS0618
        private static void ClearCookies(Context context)
        {
            if ((int)Build.VERSION.SdkInt >= 22)
            {
                var cookieManager = CookieManager.Instance;
                cookieManager?.RemoveAllCookies(null);
                cookieManager?.Flush();
            }
            else
            {
                var cookieSyncManager = CookieSyncManager.CreateInstance(context);
                cookieSyncManager?.StartSync();
                var cookieManager = CookieManager.Instance;
                cookieManager?.RemoveAllCookies(null);
                cookieManager?.RemoveSessionCookies(null);
                cookieSyncManager?.StopSync();
                cookieSyncManager?.Sync();
            }
        }
        #pragma warning restore CS0618

        private class HybridWebViewClient : WebViewClient
        {
            private readonly IAuthenticationState _authenticationState;
            private readonly IDeepLinkService _deepLinkService;
            private readonly Action _finishCallback;

            public HybridWebViewClient(IAuthenticationState authenticationState, IDeepLinkService deepLinkService, Action finishCallback = null)
            {
                _authenticationState = authenticationState;
                _deepLinkService = deepLinkService;
                _finishCallback = finishCallback;
            }

            /// <summary>
            /// Returning true tells the WebView not to load the URL itself; empty URLs are
            /// cancelled this way, and other ordinary URLs are loaded explicitly through LoadUrl.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                if (string.IsNullOrEmpty(url))
                    return true;

                if (url.StartsWith("ncflow://openid") || url.StartsWith("ncflow://authenticate"))
                {
                    // Only a registration reporting OpenIdLogin or Authenticate completes a
                    // pending authentication, but the finish callback runs for any link with
                    // either ncflow prefix.
                    var result = _deepLinkService.Register(new Uri(url));
                    if (result == DeepLinkType.OpenIdLogin || result == DeepLinkType.Authenticate)
                    {
                        if (_authenticationState.IsAuthenticating())
                            _authenticationState.SetAuthenticationCompleted();
                    }
                    _finishCallback?.Invoke();

                    return false;
                }

                view?.LoadUrl(url);
                return true;
            }
        }

        /// <summary>
        /// Finishes with Ok only when the state reports completion. Otherwise, including when the
        /// state is null, it finishes with Canceled and puts the cancelled text, or an empty
        /// string, under StartFailureError.
        /// </summary>
        private void CompleteAuth()
        {
            if (_authenticationState?.IsAuthenticationComplete() == true)
            {
                SetResult(Result.Ok);
            }
            else if (_authenticationState == null || !_authenticationState.IsAuthenticationComplete())
            {
                var result = new Intent();
                result.PutExtra("StartFailureError",
                    _strings?.AuthenticationCancelled ?? string.Empty);
                SetResult(Result.Canceled, result);
            }

            Finish();
        }

        private static Intent BasicIntent(Context context)
        {
            return new Intent(context, typeof(WebViewAuthenticationActivity));
        }

        /// <summary>
        /// Builds the explicit intent that launches this activity, carrying the URL under the same
        /// key used for saved state.
        /// </summary>
        public static Intent CreateStartIntent(Context context, string url)
        {
            var intent = BasicIntent(context);
            intent.PutExtra(IntentUrlKey, url);
            return intent;
        }
    }
}

/*
 * Runs a web sign-in inside a WebView and reports the outcome to the calling activity as its
 * result. On the first resume with a start URL it refuses a few schemes, configures the WebView,
 * and wipes stored web data, history and cookies before loading the URL. The nested client ends
 * the flow when navigation reaches one of the app's deep-link prefixes.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Android.MVP {
	[Activity(Label = "",
		MainLauncher = false,
		Exported = false)]
	public class WebViewAuthenticationActivity : BaseActivity {
		private const string StartedStateKey = "AuthenticationStarted";
		private const string IntentUrlKey = "IntentUrl";
		private string _startUrl = string.Empty;
		private IExternalAuthenticationStrings _strings;
		private IAuthenticationState _authenticationState;
		private bool _started;
		private IDeepLinkService _deepLinkService;

		protected override void OnSaveInstanceState(Bundle outState) {
			base.OnSaveInstanceState(outState);

			outState.PutString(IntentUrlKey, _startUrl);
			outState.PutBoolean(StartedStateKey, _started);
		}

		protected override void OnRestoreInstanceState(Bundle savedInstanceState) {
			base.OnRestoreInstanceState(savedInstanceState);

			if (savedInstanceState.ContainsKey(StartedStateKey))
				_started = savedInstanceState.GetBoolean(StartedStateKey);
		}

		/// <summary>
		/// Supplies the state, strings and deep-link service that OnResume hands to the web client,
		/// so it must be called before the activity resumes.
		/// </summary>
		public void Inject(IAuthenticationState authenticationState, IExternalAuthenticationStrings strings, IDeepLinkService deepLinkService) {
			_strings = strings;
			_authenticationState = authenticationState;
			_deepLinkService = deepLinkService;
		}

		protected override void OnResume() {
			base.OnResume();

			// Skips when loading has already begun, including after a restore, or when no start
			// URL is set.
			if (_started || string.IsNullOrEmpty(_startUrl))
				return;
			_started = true;

				var webView = FindViewById<WebView>(Resource.Id.web_auth_view);

			// Without the view, the activity finishes at once as Canceled, with the reason in the
			// StartFailureError extra.
			if (webView == null) {
				var result = new Intent();
				result.PutExtra("StartFailureError", "Could not find the web view");
				SetResult(Result.Canceled, result);
				Finish();
				return;
			}

			// Prefixes are compared ignoring case, so "JavaScript:" is refused just like
			// "javascript:".
			if (_startUrl.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase) || _startUrl.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || _startUrl.StartsWith("content://", StringComparison.OrdinalIgnoreCase)) {
				var result = new Intent();
				result.PutExtra("StartFailureError", "None allowed URL used");
				SetResult(Result.Canceled, result);
				Finish();
				return;
			}

			// JavaScript and DOM storage are on for the sign-in page; file access, content access,
			// form data saving and mixed HTTP content are off.
			webView.Settings.JavaScriptEnabled = true;
			webView.Settings.AllowFileAccess = false;
			webView.Settings.AllowContentAccess = false;
			webView.Settings.DomStorageEnabled = true;
			webView.Settings.SaveFormData = false;
			webView.Settings.MixedContentMode = MixedContentHandling.NeverAllow;
			// Implementation of WebViewClient frontend.
			webView.SetWebViewClient(new HybridWebViewClient(_authenticationState, _deepLinkService, CompleteAuth));
			// Stored web data and cookies are removed before every load so that no earlier session
			// carries over.
			WebStorage.Instance?.DeleteAllData();

			// Rensa eventuell cache, vi vill nog inte ha cachning i detta läget iallafall
			webView.ClearCache(true);
			webView.ClearHistory();
			ClearCookies(this);

			webView.LoadUrl(_startUrl);
		}

		private static void ClearCookies(Context context) {
			// Before API level 22, cookies are cleared through CookieSyncManager with an explicit
			// sync; newer levels remove all cookies and flush them to storage.
			if ((int) global::Android.OS.Build.VERSION.SdkInt < 22) {
				var syncMgr = CookieSyncManager.CreateInstance(context);
				syncMgr?.StartSync();

				var cookieManager = CookieManager.Instance;
				if (cookieManager != null) {
					cookieManager.RemoveAllCookie();
					cookieManager.RemoveSessionCookie();
				}

				syncMgr?.StopSync();
				syncMgr?.Sync();
			} else {
				CookieManager.Instance?.RemoveAllCookies(null);
				CookieManager.Instance?.Flush();
			}
		}

		private void CompleteAuth() {
			// The result is Ok only when the state reports completion. Otherwise it is Canceled
			// with the cancel text, or an empty string when no strings were injected.
			if (_authenticationState?.IsAuthenticationComplete() == true) {
				SetResult(Result.Ok);
			} else if (_authenticationState == null || _authenticationState.IsAuthenticationComplete() == false) {
				var result = new Intent();
				result.PutExtra("StartFailureError", _strings?.AuthenticationCancelled ?? string.Empty);
				SetResult(Result.Canceled, result);
			}
			Finish();
		}

		private class HybridWebViewClient : WebViewClient {
			private readonly IAuthenticationState _authenticationState;
			private readonly IDeepLinkService _deepLinkService;
			private readonly Action _finishCallback;
			private readonly bool _started;

			public HybridWebViewClient(IAuthenticationState authenticationState, IDeepLinkService deepLinkService, Action finishCallback = null) {
				_authenticationState = authenticationState;
				_deepLinkService = deepLinkService;
				_finishCallback = finishCallback;
			}

			public override bool ShouldOverrideUrlLoading(WebView view, string url) {
				if (string.IsNullOrEmpty(url))
					return true;

				// Deep-link URLs are registered with the deep-link service and then end the flow.
				// Authentication is marked completed only for an OpenID sign or auth link while
				// the state is authenticating.
				if (url.StartsWith("ncflow://openid") || url.StartsWith("ncflow://authenticate")) {
					var type = _deepLinkService.Register(new Uri(url));

					if ((type == DeepLinkType.OpenID_Sign || type == DeepLinkType.OpenID_Auth) && _authenticationState.IsAuthenticating()) {
						_authenticationState.SetAuthenticationCompleted();
					}

					_finishCallback?.Invoke();
					return false;
				}

				// Other URLs are loaded into the same view here, and returning true stops the
				// WebView from loading them a second time.
				view?.LoadUrl(url);

				return true;
			}
		}

		public static Intent CreateStartIntent(Context context, string url) {
			var intent = BasicIntent(context);
			intent.PutExtra(IntentUrlKey, url);
			return intent;
		}

		private static Intent BasicIntent(Context context) =>
			new Intent(context, typeof(WebViewAuthenticationActivity));
	}
}

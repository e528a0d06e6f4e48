/*
 * Runs an external browser sign-in in a Custom Tab and reports the outcome to the caller.
 * CreateStartIntent passes the URL, and the first OnResume opens the tab and marks the flow
 * started. On a later resume, or when CreateFinishIntent brings it back, it sets Ok if the
 * injected state reports completion. Otherwise it sets Canceled with an ErrorResultKey message,
 * and it then finishes. The URL and started flag survive recreation through saved state.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using AndroidX.Browser.CustomTabs;
using ElbeRix.Flow.Client.Presenter.Shared.Network;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    [Activity(Label = "", Theme = "@style/AppTheme")]
    public class BrowserAuthenticationActivity : BaseActivity
    {
        /// <summary>
        /// Extra key under which a Canceled result carries a message for the caller.
        /// </summary>
        public const string ErrorResultKey = "StartFailureError"; 

        private bool _started = false;
        private const string StartedStateKey = "AuthenticationStarted";
        private const string IntentUrlKey = "IntentUrl";
        private string _startUrl = string.Empty;
        private IAuthenticationState? _authenticationState;
        private IExternalAuthenticationStrings? _strings;

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Injection runs before the intent is read, so _strings and _authenticationState are
            // in place by OnResume.
            ViewInjector.Instance.Inject(this);

            // A fresh launch reads the URL and, for a finish intent, the started flag from the
            // extras. A recreated activity takes the URL from saved state, and _started returns in
            // OnRestoreInstanceState. With neither source, the activity closes at once.
            if (savedInstanceState == null &&
                Intent?.Extras != null)
            {
                if (Intent.Extras.ContainsKey(IntentUrlKey))
                    _startUrl = Intent.Extras.GetString(IntentUrlKey);

                if (Intent.Extras.ContainsKey(StartedStateKey))
                    _started = Intent.Extras.GetBoolean(StartedStateKey);
            }
            else if (savedInstanceState != null)
            {
                _startUrl = savedInstanceState.GetString(IntentUrlKey);
            }
            else
            {
                Finish();
                return;
            }
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutString(IntentUrlKey, _startUrl);
            outState.PutBoolean(StartedStateKey, _started);
        }

        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            base.OnRestoreInstanceState(savedInstanceState);

            // This runs before OnResume, so a recreated activity goes straight to reporting the
            // result instead of opening the browser again.
            if (savedInstanceState.ContainsKey(StartedStateKey))
                _started = savedInstanceState.GetBoolean(StartedStateKey);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // The browser opens only once per flow; any later resume means the user has come back
            // from the tab.
            if (!_started && !string.IsNullOrEmpty(_startUrl))
            {
                OpenBrowser();
                _started = true;
            }
            else
            {
                // A missing state object counts as not complete, and the message falls back to an
                // empty string when no strings were injected.
                if (_authenticationState == null || !_authenticationState.IsAuthenticationComplete())
                {
                    var failureIntent = new Intent();
                    failureIntent.PutExtra(ErrorResultKey, _strings?.AuthenticationCancelled ?? string.Empty);
                    SetResult(Result.Canceled, failureIntent);
                }
                else
                {
                    if (_authenticationState.IsAuthenticationComplete())
                        SetResult(Result.Ok);
                }

                Finish();
            }
        }

        private void OpenBrowser()
        {
            try
            {
                CustomTabsIntent tabsIntent = CreateIntent();
                tabsIntent.Intent.SetData(global::Android.Net.Uri.Parse(_startUrl));
                StartActivity(tabsIntent.Intent);
            }
            catch (global::Android.Content.ActivityNotFoundException)
            {
                var failureIntent = new Intent();
                failureIntent.PutExtra(ErrorResultKey, _strings?.DeviceMissingRequiredBrowser ?? string.Empty);
                SetResult(Result.Canceled, failureIntent);
                Finish();
            }
            catch (Exception e)
            {
                var failureIntent = new Intent();
                failureIntent.PutExtra(ErrorResultKey, e.Message);
                SetResult(Result.Canceled, failureIntent);
                Finish();
            }
        }

        private CustomTabsIntent CreateIntent()
        {
            return new CustomTabsIntent.Builder()
                .SetToolbarColor(Color.Argb(255, 52, 152, 219))
                .SetShowTitle(true)
                .EnableUrlBarHiding()
                .Build();
        }

        public void Inject(IAuthenticationState authenticationState, IExternalAuthenticationStrings strings)
        {
            _strings = strings;
            _authenticationState = authenticationState;
        }
        private static Intent BasicIntent(Context context) => new Intent(context, typeof(BrowserAuthenticationActivity));

        public static Intent CreateStartIntent(Context context, string url)
        {
            var intent = BasicIntent(context);
            intent.PutExtra(IntentUrlKey, url);
            return intent;
        }

        public static Intent CreateFinishIntent(Context context)
        {
            var intent = BasicIntent(context);
            intent.PutExtra(StartedStateKey, true);
            // ClearTop with SingleTop brings the existing instance to the front and removes
            // anything above it in the task; the started flag makes a newly created instance
            // report instead of reopening the browser.
            intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            
            return intent;
        }
    }
}

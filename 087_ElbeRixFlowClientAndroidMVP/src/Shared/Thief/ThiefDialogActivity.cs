/*
 * Shows a dialog-styled screen that offers taking the session back or logging out. Inject fills
 * its texts, marks the thief state as showing and wires the buttons. OnResume subscribes once to
 * open-browser requests, each of which starts a browser or web-view authentication activity. When
 * that activity returns, the pending authentication callback is cancelled. OnDestroy releases the
 * stored subscription tokens, and the back key does nothing.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Android.MVP.Shared.Network;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Framework.Util;
using System;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Thief
{
    /// <summary>
    /// With SingleTask launch mode, repeated starts reuse an existing instance instead of stacking
    /// new ones.
    /// </summary>
    [Activity(Theme = "@style/AppTheme.Dialog.NoActionBar", LaunchMode = global::Android.Content.PM.LaunchMode.SingleTask)]
    public class ThiefDialogActivity : BaseActivity, ILoadMask
    {
        private IAuthenticationCallbackHandler _authenticationCallbackHandler;
        private ISubscriber<OpenUrlInfo> _openBrowserSubscriber;
        /// <summary>
        /// Request code that ties the authentication activity's result back to OnActivityResult.
        /// </summary>
        private const int LogoutResultCode = 59329;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Page_Thief);
            // Injection follows SetContentView because Inject sets texts and listeners on views
            // from this layout.
            ViewInjector.Instance.Inject(this);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Subscribes once, on the first resume, with the subscriber set by Inject.
            if (_openBrowserSubscribeToken.Equals(Guid.Empty) && _openBrowserSubscriber != null)
                _openBrowserSubscribeToken = _openBrowserSubscriber.Subscribe(OpenBrowser);
        }

        public void Inject(ILogOutInvoker logOutInvoker, ITakeBackSessionInvoker takeBackSessionInvoker, IThiefStrings strings, IThiefState thiefState, IAuthenticationCallbackHandler authenticationCallbackListener, ISubscriber<OpenUrlInfo> openBrowserSubscriber)
        {
            _openBrowserSubscriber = openBrowserSubscriber;
            _authenticationCallbackHandler = authenticationCallbackListener;
            thiefState.SetShowing();
            this.TextView(Resource.Id.invalidSittingMessageText).Text = strings.MessageText;
            TakeBackButton.Text = strings.TakeBackSessionText;
            LogOutButton.Text = strings.LogOutText;
            TakeBackProgress.Visibility = ViewStates.Gone;
            // The token returned by ChangeUser is kept in _subscribeToken, which OnDestroy passes
            // to Unsubscribe.
            TakeBackButton.SetOnClickListener(new ActionClickListener(() => _subscribeToken = takeBackSessionInvoker.ChangeUser()));
            LogOutButton.SetOnClickListener(new ActionClickListener(() => logOutInvoker.LogOut()));
        }

        private void OpenBrowser(OpenUrlInfo url)
        {
            try
            {
                // A private session opens a web-view activity and any other opens a browser
                // activity; both are started for a result under LogoutResultCode.
                StartActivityForResult(url.PrivateSession ? WebViewAuthenticationActivity.CreateStartIntent(this, url.Url) : BrowserAuthenticationActivity.CreateStartIntent(this, url.Url), LogoutResultCode);
            }
            catch (global::Android.Content.ActivityNotFoundException)
            {
                throw new MissingActivityException("Unable to find a browser with 'Custom tabs' support (Example Chrome).");
            }
        }

        protected override void OnActivityResult(int requestCode, [global::Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Any result for this request, whatever its result code, cancels the authentication
            // callback with a None value.
            if (requestCode == LogoutResultCode)
                _authenticationCallbackHandler?.Cancel(new None<string>());
        }

        /// <summary>
        /// Each of these properties looks its view up by id on every access.
        /// </summary>
        private Button TakeBackButton => this.Button(Resource.Id.posButton);
        private Button LogOutButton => this.Button(Resource.Id.negButton);
        private ProgressBar TakeBackProgress => this.ProgressBar(Resource.Id.thiefPosProgress);

        private Guid _subscribeToken = Guid.Empty;
        private Guid _openBrowserSubscribeToken = Guid.Empty;

        /// <summary>
        /// While busy, the progress bar replaces the take-back button, and logout is disabled and
        /// dimmed to half opacity; the load mask methods below drive this.
        /// </summary>
        private void SetBusy(bool busy)
        {
            TakeBackButton.Visibility = busy ? ViewStates.Gone : ViewStates.Visible;
            TakeBackProgress.Visibility = busy ? ViewStates.Visible : ViewStates.Gone;
            LogOutButton.Enabled = !busy;
            LogOutButton.Alpha = busy ? 0.5f : 1;
        }

        /// <summary>
        /// Left empty so the back key cannot close the screen; the user must take the session back
        /// or log out.
        /// </summary>
        public override void OnBackPressed()
        {
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (!_subscribeToken.Equals(Guid.Empty))
                _openBrowserSubscriber?.Unsubscribe(_subscribeToken);
            if (!_openBrowserSubscribeToken.Equals(Guid.Empty))
            {
                _openBrowserSubscriber?.Unsubscribe(_openBrowserSubscribeToken);
                _openBrowserSubscribeToken = Guid.Empty;
            }
        }

        void ILoadMask.Show() => SetBusy(true);
        void ILoadMask.Hide() => SetBusy(false);
    }
}

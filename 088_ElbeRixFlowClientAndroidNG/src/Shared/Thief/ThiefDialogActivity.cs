/*
 * Shows the thief view as a dialog-themed activity with take-back and log-out actions, whose texts
 * and handlers come from Inject. The take-back action runs inside this activity's load mask, so
 * the ILoadMask Show and Hide calls switch the buttons between idle and busy. From its first
 * resume until it is destroyed, the activity opens each published OpenUrlInfo in a web view or
 * browser activity. When that activity returns, the pending authentication callback is cancelled.
 */
using System;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Activity;
using AndroidX.AppCompat.App;
using AndroidX.Lifecycle;
using ElbeRix.Flow.Client.Android.NG.Login;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Thief
{
	[Activity(
		Theme = "@style/AppTheme.Dialog.NoActionBar",
		LaunchMode = LaunchMode.SingleTop
		)]
	public class ThiefDialogActivity : BaseActivity, ILoadMask
	{
		private IAuthenticationCallbackHandler _authenticationCallbackHandler;
		private ISubscriber<OpenUrlInfo> _openBrowserSubscriber;
		/// <summary>
		/// Request code that tags results coming back from the web-view or browser activity started
		/// in OpenBrowser.
		/// </summary>
		const int LogoutResultCode = 0xE7C1;
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.LayoutThiefView);
			// Inject reads views from this layout, so the content view must be set before
			// injection.
			ViewInjector.Instance.Inject(this);
			OnBackPressedDispatcher.AddCallback(this,
				new BackPressEventHandler(OnDeviceBackPressed));
		}

		protected override void OnResume()
		{
			base.OnResume();
			// Subscribes only once; the returned token is kept so the handler can be removed on destroy.
			if (_subscribeToken == Guid.Empty)
			{
				_subscribeToken = _openBrowserSubscriber?.Subscribe(OpenBrowser) ?? Guid.Empty;
			}
		}
		
		public void Inject(
			ILogOutInvoker logOutInvoker,
			ITakeBackSessionInvoker takeBackSessionInvoker, 
			IThiefStrings strings,
			IThiefState thiefState,
			IAuthenticationCallbackHandler authenticationCallbackListener,
			ISubscriber<OpenUrlInfo> openBrowserSubscriber
			)
		{
			_openBrowserSubscriber = openBrowserSubscriber;
			_authenticationCallbackHandler = authenticationCallbackListener;
			thiefState.SetShowing();
			
			this.TextView(Resource.Id.thief_text).Text = strings.MessageText;
			TakeBackButton.Text = strings.TakeBackSessionText;
			LogOutButton.Text = strings.LogOutText;
			TakeBackProgress.Visibility = ViewStates.Gone;
			TakeBackButton.SetOnClickListener(new ActionClickListener(() =>
			{
				takeBackSessionInvoker.OnTakeBackSession.InLoadMask(this).Start();
			}));
			
			LogOutButton.SetOnClickListener(new ActionClickListener(() =>
			{
				logOutInvoker.OnLogOut.Start();
			}));
		}

		private void OpenBrowser(OpenUrlInfo url)
		{
			try
			{
				// PrivateSession selects the in-app web view; otherwise the browser activity is
				// used.
				var intent = url.PrivateSession
					? WebViewAuthenticationActivity.CreateStartIntent(this, url.Url)
					: BrowserAuthenticationActivity.CreateStartIntent(this, url.Url);
				StartActivityForResult(intent, LogoutResultCode);
			}
			catch (ActivityNotFoundException)
			{
				// Raised when no activity can handle the intent; it replaces the platform
				// exception with a MissingActivityException carrying a readable message.
				throw new MissingActivityException("Unable to find a browser with 'Custom tabs' support (Example Chrome).");
			}
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			// Any return from that activity cancels the callback with an empty value, because the
			// result code and data are not inspected.
			if (requestCode == LogoutResultCode)
			{
				_authenticationCallbackHandler?.Cancel(new None<string>());
			}
		}
		
		private void SetBusy(bool busy)
		{
			// Busy hides the take-back button behind the progress bar and disables the log-out
			// button at half opacity; idle reverses all four settings.
			TakeBackButton.Visibility = busy ? ViewStates.Gone : ViewStates.Visible;
			TakeBackProgress.Visibility = busy ? ViewStates.Visible : ViewStates.Gone;
			LogOutButton.Enabled = !busy;
			LogOutButton.Alpha = busy ? 0.5f : 1f;
		}
		
		void OnDeviceBackPressed()
		{
			
		}
		
		/// <summary>
		/// Guid.Empty marks the not-subscribed state, and it is also what a missing subscriber
		/// yields.
		/// </summary>
		private Guid _subscribeToken = Guid.Empty;

		protected override void OnDestroy()
		{
			base.OnDestroy();

			if (_subscribeToken != Guid.Empty)
			{
				_openBrowserSubscriber?.Unsubscribe(_subscribeToken);
			}
		}

		public void Eject()
		{
			this.StartActivityClearStackAndFinish(typeof(LoginViewActivity));
		}

		void ILoadMask.Show()
		{
			SetBusy(true);
		}

		void ILoadMask.Hide()
		{
			SetBusy(false);
		}

		/// <summary>
		/// Each of these properties looks its view up again on every access instead of caching it.
		/// </summary>
		private Button TakeBackButton => this.Button(Resource.Id.take_back);
		private Button LogOutButton => this.Button(Resource.Id.log_out);
		private ProgressBar TakeBackProgress => this.ProgressBar(Resource.Id.take_back_progress);
	}
}

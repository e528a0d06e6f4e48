/*
 * Receives deep links opened from verified https links on one host and from the ncflow scheme, and
 * hands them to the presenter layer. OnCreate keeps the link as a System.Uri, then injects at once
 * if the view injector already exists; otherwise it starts the main launcher for a result and
 * injects only after it reports Ok. Inject passes the link to the handler, which later calls
 * TransitionToRegularActivity to leave this screen by starting a normal screen, finishing a
 * browser login or just closing.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.App;
using ElbeRix.Flow.Client.Android.NG.Home;
using ElbeRix.Flow.Client.Android.NG.Login;
using ElbeRix.Flow.Client.Android.NG.Unconnected;
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared.DeepLinking
{
    /// <summary>
    /// SingleTask keeps one instance of this receiver in its task, so a new link reuses it instead
    /// of stacking copies.
    /// </summary>
    [Activity(Label = "@string/app_name", Theme = "@style/Theme.Splash", Exported = true, ScreenOrientation = ScreenOrientation.Portrait, NoHistory = false, LaunchMode = LaunchMode.SingleTask)]
    [IntentFilter(new[] { global::Android.Content.Intent.ActionView }, Categories = new[] {global::Android.Content.Intent.CategoryBrowsable, global::Android.Content.Intent.CategoryDefault}, DataSchemes = new [] {"https"}, DataHost="home.deeplink.example", AutoVerify = true)]
    [IntentFilter(new[] { global::Android.Content.Intent.ActionView }, Categories = new[] {global::Android.Content.Intent.CategoryDefault, global::Android.Content.Intent.CategoryBrowsable}, DataScheme="ncflow") ]
    public class DeepLinkReceiverActivity : AppCompatActivity, IDeepLinkView
    {
        private Uri _deepLinkUri = null;
        private IAuthenticationState _authenticationState = null;
        private const int DeepLinkRequestCode = 8922;
        public const string DeepLinkStartKey = "se.elberix.flow.deeplink.cold.start.INTENT";

        public DeepLinkReceiverActivity() { }

        public DeepLinkReceiverActivity(int contentLayoutId) : base(contentLayoutId) { }

        protected DeepLinkReceiverActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            // Converted before injection because Inject hands this Uri straight to the handler's
            // initialize command.
            _deepLinkUri = new Uri(Intent.Data.ToString());

            // A cold start has no injector yet, so the app is first brought up through its
            // launcher.
            if (ViewInjector.Instance.IsInjectorInstantiated)
            {
                ViewInjector.Instance.Inject(this);
            }
            else
            {
                try
                {
                    // The launcher gets a bundle under this class's name with DeepLinkStartKey set
                    // to true, marking the start as coming from a deep link; if starting fails the
                    // error is ignored and no injection happens.
                    var intent = new Intent("se.elberix.flow.ng.android.main.launcher");
                    var startIntentExtra = new Bundle();
                    startIntentExtra.PutBoolean(DeepLinkStartKey, true);
                    intent.PutExtra(nameof(DeepLinkReceiverActivity), startIntentExtra);
                    StartActivityForResult(intent, DeepLinkRequestCode);
                }
                catch
                {
                    // ignored
                }
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Injection follows only an Ok result for this request code; any other result leaves
            // the activity without a handler.
            if (requestCode == DeepLinkRequestCode && resultCode == Result.Ok)
            {
                ViewInjector.Instance.Inject(this);
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        public void Inject(IDeepLinkViewHandler handler, IAuthenticationState authenticationState)
        {
            // Stored before the handler starts, because TransitionToRegularActivity reads it for
            // authentication links.
            _authenticationState = authenticationState;
            handler.OnInitialize.Start(_deepLinkUri);
        }

        public void TransitionToRegularActivity(DeepLinkType type)
        {
            // As task root there is no app screen underneath to return to, so the picker chooses
            // the unconnected, login or home screen to start.
            if (IsTaskRoot)
            {
                ViewInjector.Instance.ApplicationStartPicker.Switch(
                    () =>
                    {
                        StartNewActivity(typeof(UnconnectedViewActivity));
                    },
                    () =>
                    {
                        StartNewActivity(typeof(LoginViewActivity));
                    },
                    () =>
                    {
                        StartNewActivity(typeof(HomeNavControllerActivity));
                    });
            }
            else if (type == DeepLinkType.OpenIdLogin || type == DeepLinkType.Authenticate)
            {
                // An authentication link that completes a login in progress marks it done and
                // sends the finish intent to BrowserAuthenticationActivity before closing this
                // screen.
                if (_authenticationState.IsAuthenticating())
                {
                    _authenticationState.SetAuthenticationCompleted();
                    StartActivity(BrowserAuthenticationActivity.CreateFinishIntent(this));
                }

                Finish();
            }
            else
            {
                // Other links just close this screen, returning to the app screen beneath it.
                Finish();
            }
        }

        private void StartNewActivity(Type type)
        {
            var intent = new Intent(this, type);
            // ClearTop with SingleTop reuses an existing instance of the target in the task and
            // removes screens above it; finishing afterwards keeps Back from returning here.
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            StartActivity(intent);
            Finish();
        }
    }
}

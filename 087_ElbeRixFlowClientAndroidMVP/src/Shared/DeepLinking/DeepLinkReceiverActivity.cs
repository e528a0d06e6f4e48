/*
 * Android activity that receives deep links: auto-verified https links on one host and links with
 * a custom scheme. OnCreate stores the incoming URI. It then injects itself at once when the
 * ViewInjector is ready. Otherwise it starts the main launcher action for a result, with a
 * cold-start flag in a bundle, and injects once that returns Ok. Inject hands the URI to the
 * handler's OnInitialize. TransitionToRegularActivity then opens a start screen when this activity
 * is the task root, or completes a pending browser authentication, and finishes.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.App;
using ElbeRix.Flow.Client.Android.MVP.Home;
using ElbeRix.Flow.Client.Android.MVP.Login;
using ElbeRix.Flow.Client.Android.MVP.Unconnected;
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using System;


namespace ElbeRix.Flow.Client.Android.MVP.Shared.DeepLinking
{

    /// <summary>
    /// SingleTask keeps a single instance of this activity in its task.
    /// </summary>
    [ Activity(
        Label = "@string/app_name",
        Theme = "@style/Theme.Splash",
        Exported = true,
        ScreenOrientation = ScreenOrientation.Portrait,
        NoHistory = false,
        LaunchMode = LaunchMode.SingleTask ) ]
    
    
    
    [ IntentFilter(new[] { Intent.ActionView },
        Categories = new[] { Intent.CategoryBrowsable, Intent.CategoryDefault },
        DataSchemes = new[] { "https" },
        DataHost = "links.sample-host.example",
        AutoVerify = true ) ]
    
    
    [ IntentFilter(new[] { Intent.ActionView },
        Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
        DataScheme = "ncflow" ) ]
    
    public class DeepLinkReceiverActivity: AppCompatActivity, IDeepLinkView
    {
        // Read from Intent.Data in OnCreate. Both intent filters match only VIEW intents that
        // carry a data URI.
        private Uri _deepLinkUri;
        private IAuthenticationState _authenticationState;

        private const int DeepLinkRequestCode = 8922;
        // Set to true in a bundle stored under the extra named after this class, marking the
        // launcher start as a deep-link cold start.
        public const string DeepLinkStartKey = "se.elberix.flow.deeplink.cold.start.INTENT";

        public DeepLinkReceiverActivity()
        {
        }


        public DeepLinkReceiverActivity( int contentLayoutId ) : base( contentLayoutId )
        {

        }

        // Used by the Android runtime to wrap an existing Java instance.
        protected DeepLinkReceiverActivity( IntPtr javaReference, JniHandleOwnership transfer ) : base( javaReference,
            transfer )
        {

        }

        protected override void OnCreate( Bundle savedInstanceState )
        {
            base.OnCreate( savedInstanceState );

            _deepLinkUri = new Uri( Intent.Data.ToString() );

            if( ViewInjector.Instance.IsInjectorInstantiated )
            {
                ViewInjector.Instance.Inject( this );
            }
            else
            {
                // If no activity handles the launcher action, the exception is swallowed and the
                // link is never passed to a handler.
                try
                {
                    var intent = new Intent( "se.elberix.flow.ng.android.main.launcher" );
                    var bundle = new Bundle();
                    bundle.PutBoolean( DeepLinkStartKey, true );
                    intent.PutExtra( nameof( DeepLinkReceiverActivity ), bundle );
                    StartActivityForResult( intent, DeepLinkRequestCode );
                }
                catch
                {
                    // ignored
                }
            }
        }

        protected override void OnActivityResult( int requestCode, Result resultCode, Intent data )
        {
            // Only an Ok result from the launcher injects the view. Any other result leaves the
            // link unhandled.
            if( requestCode == DeepLinkRequestCode && resultCode == Result.Ok )
                ViewInjector.Instance.Inject( this );

            base.OnActivityResult( requestCode, resultCode, data );
        }

        public void Inject(IDeepLinkViewHandler handler, IAuthenticationState authenticationState)
        {
            _authenticationState = authenticationState;
            handler.OnInitialize.Start( _deepLinkUri );
        }

        public void TransitionToRegularActivity( DeepLinkType type )
        {
            // As task root, finishing alone would leave no screen, so ApplicationStartPicker
            // selects one of the three start activities.
            if( IsTaskRoot )
                ViewInjector.Instance.ApplicationStartPicker.Switch( () => StartNewActivity( typeof( UnconnectedViewActivity ) ),
                    () => StartNewActivity( typeof( LoginViewActivity ) ),
                    () => StartNewActivity( typeof( HomeNavControllerActivity ) ) );
            else if( type == DeepLinkType.AuthenticationFinishing ||
                     type == DeepLinkType.AuthenticationFinished )
            {
                // The browser finish intent is sent only while an authentication is in progress.
                // The activity finishes in both cases.
                if( _authenticationState.IsAuthenticating() )
                {
                    _authenticationState.SetAuthenticationCompleted();
                    StartActivity(BrowserAuthenticationActivity.CreateFinishIntent(this));
                }

                Finish();
            }
            else
                Finish();
        }

        private void StartNewActivity( Type type )
        {
            var intent = new Intent( this, type );
            // ClearTop with SingleTop reuses an existing instance of the target and removes the
            // activities above it.
            intent.SetFlags( ActivityFlags.ClearTop | ActivityFlags.SingleTop );
            StartActivity( intent );
            Finish();
        }
    }
}

/*
 * Launcher splash screen that either sends the user to one of three start screens or, when opened
 * during a cold-start deep link, just reports success and closes. OnCreate reads the deep-link
 * flag from the intent extras, and OnResume acts on it and then finishes.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using ElbeRix.Flow.Client.Android.NG.Home;
using ElbeRix.Flow.Client.Android.NG.Login;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Unconnected;

namespace ElbeRix.Flow.Client.Android.NG 
{
    [Activity(Label = "@string/app_name", Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true)]
    [IntentFilter(new[] { "se.elberix.flow.ng.android.main.launcher" }, Categories = new[] { Intent.CategoryDefault })]
    public class SplashScreenActivity : AppCompatActivity
    {
        // True only when the extras carry the nested bundle and its boolean flag is set; otherwise
        // false.
        bool _deeplink;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var data = Intent?.Extras?.GetBundle("DeepLinkReceiverActivity");
            _deeplink = data != null && data.GetBoolean("se.elberix.flow.deeplink.cold.start.INTENT", false);
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (!_deeplink)
            {
                RouteToAppropriateActivity();
            }
            else
            {
                // Deep-link path: no screen is started, and the Ok result goes back to whichever
                // activity launched this one for a result.
                SetResult(Result.Ok);
            }

            // Runs on both paths, so the splash never remains open after its first resume.
            Finish();
        }

        private void RouteToAppropriateActivity()
        {
            // The picker decides which one of the three callbacks runs.
            ViewInjector.Instance.ApplicationStartPicker.Switch(() =>
            {
                StartActivity(typeof(UnconnectedViewActivity));
            }, 
            () =>
            {
                StartActivity(typeof(LoginViewActivity));
            },
            () =>
            {
                StartActivity(typeof(HomeNavControllerActivity));
            });
        }
    }
}

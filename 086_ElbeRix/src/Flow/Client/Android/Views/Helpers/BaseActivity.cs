/*
 * Base activity that listens for a clear broadcast and, on receiving it, finishes itself unless it
 * is the activity currently on top. With several such activities stacked, one broadcast closes all
 * of them except the visible one. The receiver is registered in OnCreate and unregistered in
 * OnDestroy, so those two overrides must stay paired. It also reads the scheme, host and first
 * path segment of the link URI the activity was started with.
 */
using Android.Content;
using Android.Net;
using Android.OS;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.MvvmCross.Droid.Views;
using System.Linq;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    public class BaseActivity : MvxActivity
    {
        /// <summary>
        /// Created per activity instance in OnCreate; OnDestroy passes the same instance to
        /// UnregisterReceiver.
        /// </summary>
        ClearBroadcastReceiver clearBroadcastReceiver;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            clearBroadcastReceiver = new ClearBroadcastReceiver { Activity = this };
            var filter = new IntentFilter();
            filter.AddAction("com.package.ACTION_CLEAR");
            RegisterReceiver(clearBroadcastReceiver, filter);
            // Intent.Data is null when the activity was not started from a link, which skips the
            // block.
            Uri data = Intent.Data;
            if (data != null)
            {
                string scheme = data.Scheme,
                host = data.Host;
                // Null if the link URI has no path segments.
                string code = data.PathSegments.ToList().FirstOrDefault();
            }
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            UnregisterReceiver(clearBroadcastReceiver);
        }

        private class ClearBroadcastReceiver : BroadcastReceiver
        {

            public BaseActivity Activity { get; set; }

            public override void OnReceive(Context context, Intent intent)
            {
                // The top activity is looked up at receive time through the MvvmCross resolver,
                // not cached, so it reflects the stack at the moment of the broadcast.
                var currentTopActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
                var isCurrentTopActivity = currentTopActivity == Activity;
                if (!isCurrentTopActivity)
                {
                    Activity.Finish();
                }
            }
        }
    }

}

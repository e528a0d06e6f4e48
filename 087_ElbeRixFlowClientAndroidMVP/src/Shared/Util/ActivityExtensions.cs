/*
 * Opens another activity with ClearTop, optionally carrying a bundle of extras, and then finishes
 * the calling activity.
 */
using System;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Util {
    public static class ActivityExtensions {
        public static void StartActivityClearStackAndFinish(this AppCompatActivity activity, Type startActivity) {
            var intent = new Intent(activity, startActivity);
            // ClearTop means that if the target already runs in this task, the activities above it
            // are closed instead of stacking a new copy.
            intent.AddFlags(ActivityFlags.ClearTop);
            activity.StartActivity(intent);
            activity.Finish();
        }

        public static void StartActivityClearStackAndFinish(this AppCompatActivity activity, Type startActivity, Bundle extras) {
            var intent = new Intent(activity, startActivity);
            // Extras are put on the intent before it starts, so the target can read them when it
            // is created.
            intent.PutExtras(extras);
            intent.AddFlags(ActivityFlags.ClearTop);
            activity.StartActivity(intent);
            activity.Finish();
        }
    }
}

/*
 * Launches another activity and finishes the current one. ClearTop is set so that, if the target
 * already runs in the task, the activities above it are removed.
 */
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using Android.Content;
using Android.OS;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Util
{
    public static class ActivityExtensions
    {
        public static void StartActivityClearStackAndFinish(this AppCompatActivity activity, System.Type startActivity)
        {
            var intent = new Intent(activity, startActivity);
            intent.AddFlags(ActivityFlags.ClearTop);
            activity.StartActivity(intent);
            activity.Finish();
        }

        /// <summary>
        /// Same as the first overload, but copies the given bundle into the intent before starting
        /// it.
        /// </summary>
        public static void StartActivityClearStackAndFinish(this AppCompatActivity activity, System.Type startActivity,
            Bundle extras)
        {
            var intent = new Intent(activity, startActivity);
            intent.PutExtras(extras);
            intent.AddFlags(ActivityFlags.ClearTop);
            activity.StartActivity(intent);
            activity.Finish();
        }

        /// <summary>
        /// Fragment variant: when the fragment is not attached, Activity is null and the call does
        /// nothing.
        /// </summary>
        public static void StartActivityClearStackAndFinish(this Fragment fragment, System.Type startActivity)
        {
            var activity = fragment.Activity;
            if (activity == null)
                return;

            var intent = new Intent(activity, startActivity);
            intent.AddFlags(ActivityFlags.ClearTop);
            activity.StartActivity(intent);
            activity.Finish();
        }
    }
}

/*
 * Completes a shared TaskCompletionSource when any ZXing scanner activity stops or is destroyed,
 * so code that registered this handler on the Application can await the scanner screen's exit.
 * Every other lifecycle event is ignored.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ZXing.Mobile;

namespace ElbeRix.Flow.Client.Android.NG.Shared.CameraServices
{
    public class ZxingActivityLifeCycleHandler : Java.Lang.Object, Application.IActivityLifecycleCallbacks
    {
        private readonly TaskCompletionSource _onActivityFinishedSource;
        
        public ZxingActivityLifeCycleHandler(TaskCompletionSource onActivityFinishedSource)
        {
            _onActivityFinishedSource = onActivityFinishedSource;
        }
        
        public void OnActivityResumed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        /// <summary>
        /// Stop normally comes before destroy; TrySetResult makes the later call a no-op, so
        /// whichever arrives first completes the wait.
        /// </summary>
        public void OnActivityStopped(Activity activity)
        {
            if (activity is ZxingActivity)
            {
                _onActivityFinishedSource.TrySetResult();
            }
        }

        public void OnActivityCreated(Activity activity, Bundle? savedInstanceState)
        {
        }

        public void OnActivityDestroyed(Activity activity)
        {
            if (activity is ZxingActivity)
            {
                _onActivityFinishedSource.TrySetResult();
            }
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle? outState)
        {
        }

        public void OnActivityStarted(Activity activity)
        {
        }
    }
}

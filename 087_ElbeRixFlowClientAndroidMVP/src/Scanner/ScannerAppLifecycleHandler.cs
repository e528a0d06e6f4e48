/*
 * Turns the scanner on when the app gets its first resumed activity, and off when no activity is
 * left resumed. It tracks resumed activities by their hash codes. All other lifecycle callbacks do
 * nothing.
 */
using System.Linq;
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Scanner;
using AndroidApp = Android.App;

namespace ElbeRix.Flow.Client.Android.MVP.Scanner
{
    class ScannerAppLifecycleHandler : Java.Lang.Object, AndroidApp::Application.IActivityLifecycleCallbacks
    {
        private readonly IExternalScanner _scanner;
        /// <summary>
        /// Hash codes of activities that are resumed and not yet paused. Because this is a HashSet,
        /// resuming the same activity twice adds it only once.
        /// </summary>
        private readonly HashSet<int> _activities = new HashSet<int>();

        public ScannerAppLifecycleHandler(IExternalScanner scanner)
        {
            _scanner = scanner;
        }

        public void OnActivityResumed(AndroidApp::Activity activity)
        {
            // if scanner is inactive activate it
            if (!_activities.Any()) _scanner.EnableScanner();
            // add the activity
            _activities.Add(activity.GetHashCode());
        }

        /// <summary>
        /// When the app moves from one activity to another, Android pauses the old one before
        /// resuming the new one. The set therefore empties briefly, and the scanner is disabled and
        /// then enabled again in between.
        /// </summary>
        public void OnActivityPaused(AndroidApp::Activity activity)
        {
            // remove the activity
            _activities.RemoveWhere(x => x == activity.GetHashCode());
            // if no other activity exist and an other activity get paused all previous have been closed
            // deactivate the scanner
            if (!_activities.Any()) _scanner.DisableScanner();
        }

        public void OnActivityStopped(AndroidApp::Activity activity)
        {
            
        }

        public void OnActivityCreated(AndroidApp::Activity activity, global::Android.OS.Bundle savedInstanceState)
        {
            
        }

        public void OnActivityDestroyed(AndroidApp::Activity activity)
        {
            
        }

        public void OnActivitySaveInstanceState(AndroidApp::Activity activity, global::Android.OS.Bundle outState)
        {
            
        }

        public void OnActivityStarted(AndroidApp::Activity activity)
        {
            
        }
    }
}

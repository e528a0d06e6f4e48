/*
 * Checks whether the Android permissions mapped from FlowPermission values are already held, and
 * runs the granted action at once if they are. Otherwise it explains the need in a dialog, locks
 * the screen orientation and asks Android for them. InvokeCallback registers this service on the
 * top activity, which later calls PermissionGranted or PermissionRejected. Those methods recheck,
 * run the stored actions and restore the saved orientation. The permission list, actions and
 * orientation live in fields, so each new request replaces the previous one's.
 */
using Android.Content.PM;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using ElbeRix.Flow.Client.Android.ExecutionManager.Activities;
using ElbeRix.Flow.Client.Android.Helpers.Permissions;
using ElbeRix.Flow.Client.Android.Views;
using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using _Android = Android;

namespace ElbeRix.Flow.Client.Android.Services
{
    /// <summary>
    /// Handles any native android permissions that we need.
    /// Currently Camera, Storage and Location Access
    /// </summary>
    public class AndroidPermissionsService : IPermissionsService, IPermissionCallback
    {
        public const int REQUEST_CODE = 12345;

        /// <summary>
        /// Holds the lazy sequence from GetAndroidPermissionStrings, so every enumeration,
        /// including the recheck in PermissionGranted, maps the original FlowPermission sequence
        /// again.
        /// </summary>
        private IEnumerable<string> requestedPermissions;
        private Action grantedAction;
        /// <summary>
        /// Set by LockOriontation and written back to the top activity once a grant or a rejection
        /// arrives.
        /// </summary>
        private ScreenOrientation prevOrientation;
        private readonly IMvxAndroidCurrentTopActivity topActivityResolver;
        /// <summary>
        /// Only the three-argument overload assigns this, so a call through the two-argument
        /// overload keeps whatever reject action an earlier request left.
        /// </summary>
        private Action rejectAction;

        public AndroidPermissionsService()
        {
            // Resolved once. Its Activity property is read at each use, so the activity checked
            // and updated is whichever is on top at that moment.
            topActivityResolver = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
        }

        public async Task EnsurePermission(IEnumerable<FlowPermission> permissions, Action grantedAction)
        {
            await EnsurePermissionAsync(permissions, grantedAction);
        }

        public async Task EnsurePermission(IEnumerable<FlowPermission> permissions, Action grantedAction, Action rejectedAction)
        {
            rejectAction = rejectedAction;
            await EnsurePermissionAsync(permissions, grantedAction);
        }

        private async Task EnsurePermissionAsync(IEnumerable<FlowPermission> permissions, Action actionGranted)
        {
            grantedAction = actionGranted;
            var androidPermissionStrings = GetAndroidPermissionStrings(permissions);
            requestedPermissions = androidPermissionStrings;

            var activity = InvokeCallback();

            // All returns true for an empty sequence, so an empty list, or one holding only values
            // the mapper skips, runs the granted action straight away without any dialog.
            bool allPermissionsAlreadyGranted = androidPermissionStrings.All(permission => 
               ContextCompat.CheckSelfPermission(activity, permission) == Permission.Granted);

            if (allPermissionsAlreadyGranted)
                grantedAction();
            else
            {
                var dialogService = Mvx.Resolve<IDialogService>();
                // The dialog joins the FlowPermission names, e.g. "Camera, Location"; the system
                // request is made only after this awaited dialog task completes.
                await dialogService.ShowDialog("Additional permissions needed", "In order to use this feature you need to grant the " +
                    $"{ String.Join(", ", permissions) })", "OK");

                // Lock Orientation
                LockOriontation(activity);

                // The answer is not returned here: the registered activity reports it through
                // PermissionGranted or PermissionRejected, so EnsurePermission completes before
                // the user has chosen.
                ActivityCompat.RequestPermissions(activity, androidPermissionStrings.ToArray(), REQUEST_CODE);
            }
        }

        /// <summary>
        /// Only MainExecutionActivity and UnconnectedView receive this service as their callback.
        /// For any other top activity nothing here wires the answer back, so the granted action and
        /// the orientation restore depend on that activity.
        /// </summary>
        private _Android.App.Activity InvokeCallback()
        {
            var activity = topActivityResolver.Activity;

            if (activity is MainExecutionActivity mainExecutionActivity)
                mainExecutionActivity.PermissionsCallback = this;

            if (activity is UnconnectedView unconnectedView)
                unconnectedView.PermissionsCallback = this;

            return activity;
        }

        /// <summary>
        /// Rechecks every requested permission against the current top activity instead of trusting
        /// the prompt result, and runs the granted action only when all are held; the orientation
        /// is restored either way.
        /// </summary>
        public void PermissionGranted()
        {
            var activity = topActivityResolver.Activity;

            // After the user grants/denies the permission, we should refresh out states, if all permissions are granted, we should continue and finish this method
            bool allPermissionsAlreadyGranted = requestedPermissions.All(permission =>
               ContextCompat.CheckSelfPermission(activity, permission) == Permission.Granted);

            if (allPermissionsAlreadyGranted)
                grantedAction();

            topActivityResolver.Activity.RequestedOrientation = prevOrientation;
        }

        public void PermissionRejected(string permission)
        {
            Mvx.Resolve<IDialogService>().ShowOkDialog(permission + " rejected", "In order to use this feature you need to grant the " +
                permission + " permission in app settings for this app", "OK");

            topActivityResolver.Activity.RequestedOrientation = prevOrientation;
            rejectAction?.Invoke();
        }

        /// <summary>
        /// Pins the activity to the orientation it is in now, e.g. a landscape configuration
        /// becomes ScreenOrientation.Landscape; any other configuration value falls back to
        /// Nosensor.
        /// </summary>
        private void LockOriontation(_Android.App.Activity activity)
        {
            prevOrientation = activity.RequestedOrientation;

            if (activity.Resources.Configuration.Orientation == _Android.Content.Res.Orientation.Landscape)
                activity.RequestedOrientation = ScreenOrientation.Landscape;
            else if (activity.Resources.Configuration.Orientation == _Android.Content.Res.Orientation.Portrait)
                activity.RequestedOrientation = ScreenOrientation.Portrait;
            else
                activity.RequestedOrientation = ScreenOrientation.Nosensor;
        }

        /// <summary>
        /// Lazily maps each FlowPermission to its manifest permission string; values other than
        /// Camera, WriteExternalStorage and Location yield nothing.
        /// </summary>
        private IEnumerable<string> GetAndroidPermissionStrings(IEnumerable<FlowPermission> permissions)
        {
            foreach (var permission in permissions)
            {
                if (permission == FlowPermission.Camera)
                    yield return _Android.Manifest.Permission.Camera;
                else if (permission == FlowPermission.WriteExternalStorage)
                    yield return _Android.Manifest.Permission.WriteExternalStorage;
                else if (permission == FlowPermission.Location)
                    yield return _Android.Manifest.Permission.AccessFineLocation;
            }
        }
    }
}

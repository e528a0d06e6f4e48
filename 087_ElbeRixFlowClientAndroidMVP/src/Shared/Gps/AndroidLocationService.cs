/*
 * Gets one location fix after checking location permission and whether location is turned on, and
 * can ask the user to turn location on. GetGpsLocation asks for permission, checks availability,
 * adds a one-shot handler to _callbacks, subscribes this object to the network and GPS providers,
 * and waits for the first OnLocationChanged or for the timeout. The prompting IsGpsAvailable
 * overload shows a dialog and parks a completion action in _activateGpsCallback. The hosting
 * activity must pass its activity results to OnActivityResultHandler, or that await never resumes
 * unless the user taps the dialog's negative button.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.App;
using AndroidX.Core.Location;
using ElbeRix.Flow.Client.Android.MVP.Shared.Dialog;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Gps;
using ElbeRix.Flow.Client.Presenter.Shared.Gps;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Object = Java.Lang.Object;
using Settings = Android.Provider.Settings;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Gps
{
    public class AndroidLocationService : Object, IAndroidGpsService, ILocationListener
    {
        /// <summary>
        /// Marks the settings activity started from the dialog, so OnActivityResultHandler can tell
        /// its result apart from other activity results.
        /// </summary>
        private const int PromptGpsRequestCode = 24747;

        private readonly Context _context;
        private readonly PermissionHandler _permissionHandler;
        private readonly IGpsStrings _gpsStrings;
        private readonly LocationManager _locationManager;

        /// <summary>
        /// One-shot handlers that are waiting for a fix; OnLocationChanged calls them and empties
        /// the list.
        /// </summary>
        private readonly List<Action<IMaybe<GpsLocation>>> _callbacks = new();

        /// <summary>
        /// Set only while the enable-location dialog is pending; RequestedResult runs it once and
        /// then resets it to none.
        /// </summary>
        private IMaybe<Action> _activateGpsCallback = Actually.No<Action>();

        public AndroidLocationService(Context context, PermissionHandler permissionHandler, IGpsStrings gpsStrings)
        {
            _context = context;
            _permissionHandler = permissionHandler;
            _gpsStrings = gpsStrings;
            _locationManager = (LocationManager)context.GetSystemService(Context.LocationService);
        }

        public async Task<IMaybe<GpsLocation>> GetGpsLocation(int timeout)
        {
            var perm = await _permissionHandler.RequestPermissionAsync(GpsServiceFactory.RequiredPerms);

            // && binds tighter than ||, so this returns none when permission is denied, or when it
            // is granted but location is off. Any other Permission value goes on without the
            // availability check.
            if (perm == Permission.Denied ||
                perm == Permission.Granted &&
                !await IsGpsAvailable())
                return Actually.No<GpsLocation>();

            var taskSource = new TaskCompletionSource<IMaybe<GpsLocation>>();
            // The int constructor takes milliseconds, so a timeout of 5000 cancels the wait after
            // five seconds.
            using var ct = new CancellationTokenSource(timeout);
            try
            {
                // TrySetResult makes a second fix, or a fix that arrives after the timeout, a
                // no-op instead of an exception.
                _callbacks.Add(locationResult => taskSource.TrySetResult(locationResult));
                ct.Token.Register(() => taskSource.TrySetCanceled());

                // Both enabled providers are registered with a 500 ms minimum interval and a 1 m
                // minimum distance. Whichever reports first completes the task.
                if (_locationManager.IsProviderEnabled(LocationManager.NetworkProvider))
                    _locationManager.RequestLocationUpdates(LocationManager.NetworkProvider, 500, 1, this);

                if (_locationManager.IsProviderEnabled(LocationManager.GpsProvider))
                    _locationManager.RequestLocationUpdates(LocationManager.GpsProvider, 500, 1, this);

                // On timeout this await throws because the task was canceled, and the catch below
                // turns that into none.
                return await taskSource.Task;
            }
            catch
            {
                return Actually.No<GpsLocation>();
            }
            finally
            {
                // Runs on every exit, so stale handlers are dropped and the listener stops getting
                // updates. Failures while unsubscribing are swallowed so they cannot replace the
                // result.
                try
                {
                    _callbacks.Clear();
                    _locationManager.RemoveUpdates(this);
                }
                catch
                {
                    //ignore
                }
            }
        }

        /// <summary>
        /// Checks without prompting and without an activity, so it only reports the current state.
        /// </summary>
        private async Task<bool> IsGpsAvailable()
            => await IsGpsAvailable(Actually.No<AppCompatActivity>(), false);

        /// <summary>
        /// Returns true only if the permissions are held and location is enabled. With
        /// promptSolution it can first ask for permission and then, given an activity, ask the user
        /// to enable location.
        /// </summary>
        public async Task<bool> IsGpsAvailable(IMaybe<AppCompatActivity> context, bool promptSolution)
        {
            var hasPermissions = _permissionHandler.HasPermissions(_context, GpsServiceFactory.RequiredPerms);
            if (!hasPermissions && promptSolution)
            {
                var result = await _permissionHandler.RequestPermissionAsync(GpsServiceFactory.RequiredPerms);
                if (result == Permission.Granted)
                    hasPermissions = true;
            }
            var available = LocationManagerCompat.IsLocationEnabled(
                (LocationManager) _context.GetSystemService(Context.LocationService));

            // The dialog is shown only when prompting is wanted, permission is held, location is
            // off and an activity is supplied. In every other case the result is computed right
            // away.
            if (promptSolution & hasPermissions && !available && context.IsSome()) 
            {
                var taskSource = new TaskCompletionSource<Result>();
                // The Result value is ignored; completing the task only means the user has
                // finished with the prompt, and location is checked again afterwards.
                _activateGpsCallback = Actually.Yes<Action>(() => taskSource.TrySetResult(Result.Canceled));
                context.IfSome(activity =>
                {
                    var viewer = new DialogViewer(activity);
                    // The positive button opens the system location settings for a result. The
                    // negative button calls RequestedResult directly, which also ends the wait.
                    viewer.ShowQuestionDialog(_gpsStrings.EnableGpsTitle,
                        _gpsStrings.EnableGpsMessage,
                        false,
                        _gpsStrings.Yes,
                        _gpsStrings.No,
                        () =>
                        {
                            var intent = new Intent(Settings.ActionLocationSourceSettings);
                            activity.StartActivityForResult(intent, PromptGpsRequestCode);
                        },
                        RequestedResult, true);
                });

                // Resumes after a decline, or once the settings activity returns through
                // OnActivityResultHandler.
                await taskSource.Task;
                return LocationManagerCompat.IsLocationEnabled((LocationManager) _context.GetSystemService(Context.LocationService));
            }
            return available & hasPermissions;
        }

        public void OnLocationChanged(Location location)
        {
            // Works on a copy so that handlers can run while the shared list stays intact until it
            // is cleared. Every handler gets the same altitude, longitude and latitude.
            var callbacks = _callbacks.ToList();
            callbacks.ForEach(action => action(Actually.Yes(new GpsLocation
            {
                Altitude = location.Altitude,
                Longitude = location.Longitude,
                Latitude = location.Latitude,
            })));
            _callbacks.Clear();
        }

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
        }

        /// <summary>
        /// Returns true only when the result belongs to the location-settings prompt, so the caller
        /// knows it has been handled.
        /// </summary>
        public bool OnActivityResultHandler(int requestCode, [GeneratedEnum] Result resultCode)
        {
            if (requestCode != PromptGpsRequestCode)
                return false;

            RequestedResult();
            return true;
        }

        /// <summary>
        /// Does nothing if no prompt is pending; resetting the field ensures that a repeated result
        /// completes the wait only once.
        /// </summary>
        private void RequestedResult()
        {
            _activateGpsCallback.IfSome(cb =>
            {
                cb();
                _activateGpsCallback = Actually.No<Action>();
            });
        }
    }
}

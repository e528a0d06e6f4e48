/*
 * Collects location fixes from both the network and GPS providers for a fixed time window and
 * returns the most accurate one as an MvxGeoLocation, or null if none arrived. The service
 * registers itself as the Android location listener, so OnLocationChanged fills the list that
 * GetCurrentLocationOrNull sorts after its delay. IsRunning inspects the completion source that
 * each call creates.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Locations;
using Android.OS;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.MvvmCross.Plugins.Location;
using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.Services
{
    public class AndroidLocationService : Object, ILocationService, ILocationListener
    {
        /// <summary>
        /// These three fields are replaced at the start of every GetCurrentLocationOrNull call and
        /// are shared with the listener callbacks below.
        /// </summary>
        private TaskCompletionSource<MvxGeoLocation> tcs;
        private LocationManager locationManager;
        private List<Location> locations;

        public async Task<MvxGeoLocation> GetCurrentLocationOrNull(int timeoutMilliseconds)
        {
            locations = new List<Location>();
            tcs = new TaskCompletionSource<MvxGeoLocation>();
            locationManager =
                (LocationManager)
                Mvx.Resolve<IMvxAndroidCurrentTopActivity>()
                    .Activity.GetSystemService(Context.LocationService);

            // Both providers report to this same listener, at most every 2000 ms and only after at
            // least 1 metre of movement.
            locationManager.RequestLocationUpdates(
                LocationManager.NetworkProvider,
                2000,
                1,
                this);
            locationManager.RequestLocationUpdates(
                LocationManager.GpsProvider,
                2000,
                1,
                this);

            // The whole timeout always elapses even when a fix arrives early, and updates are
            // removed only after it.
            await Task.Delay(timeoutMilliseconds);
            locationManager.RemoveUpdates(this);
            // A lower Accuracy means a smaller error radius, so ascending order puts the best fix
            // first: given fixes of 30 m and 12 m, the 12 m one is kept. An empty list gives null.
            var location = locations.OrderBy(l => l.Accuracy).FirstOrDefault();

            if (location == null)
            {
                tcs.TrySetResult(null);
            }
            else
            {
                tcs.TrySetResult(new MvxGeoLocation()
                {
                    Coordinates = new MvxCoordinates()
                    {
                        Latitude = location.Latitude,
                        Longitude = location.Longitude
                    }
                });
            }

            return await tcs.Task;
        }

        public bool IsRunning
        {
            get
            {
                if (tcs == null)
                {
                    return false;
                }

                // The lookup is running while the completion source is unfinished.
                return !tcs.Task.IsCompleted;
            }
        }

        #region ILocationListener Members

        public void OnLocationChanged(Location location)
        {
            locations.Add(location);
        }

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, Availability status, Bundle extras)
        {
        }

        #endregion
    }
}

/*
 * Gets GPS positions from the Google Play fused location provider and checks, and can ask the user
 * to fix, the device location settings. GetGpsLocation puts a one-shot waiter into _callbacks and
 * asks for high-accuracy updates on the main looper, with this object as the LocationCallback.
 * OnLocationResult then hands the most precise fix to every waiter and clears the list, while a
 * timeout cancels the wait. IsGpsAvailable checks permissions and settings and can show the
 * resolution dialog. For that dialog, the activity's result must be passed to
 * OnActivityResultHandler, which completes the waiting task through _activateGpsCallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using AndroidX.AppCompat.App;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Gps;
using ElbeRix.Flow.Client.Presenter.Shared.Gps;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Gps;

public class FusedLocationService : LocationCallback, IAndroidGpsService
{
    private readonly Context _context;
    private readonly PermissionHandler _permissionHandler;
    private readonly FusedLocationProviderClient _locationProvider;

    /// <summary>
    /// Pending waiters for the next fix; each fix goes to them once and then the list is emptied.
    /// </summary>
    private readonly List<Action<IMaybe<GpsLocation>>> _callbacks = new();

    /// <summary>
    /// Completion for a settings-resolution dialog that is still open; it is reset to none after it
    /// has fired once.
    /// </summary>
    private IMaybe<Action<Result>> _activateGpsCallback = Actually.No<Action<Result>>();

    public FusedLocationService(Context context, PermissionHandler permissionHandler)
    {
        _context = context;
        _permissionHandler = permissionHandler;
        _locationProvider = new FusedLocationProviderClient(context);
    }

    public override void OnLocationResult(LocationResult result)
    {
        // ToList iterates over a copy; a null result or one with no locations gives No to every
        // waiter.
        _callbacks.ToList().ForEach(action =>
            action(result is null || !result.Locations.Any() ? Actually.No<GpsLocation>() : Actually.Yes(GetBestLocation(result))));
        _callbacks.Clear();
        base.OnLocationResult(result);
    }

    private GpsLocation GetBestLocation(LocationResult result)
    {
        // A lower Accuracy value means a smaller error radius, so accuracies 25 and 8 give the 8
        // fix; First is safe because the caller checked Any.
        var location = result.Locations.OrderBy(l => l.Accuracy).First();
        return new GpsLocation
        {
            Latitude = location.Latitude,
            Longitude = location.Longitude,
            Altitude = location.Altitude
        };
    }

    public static bool IsFusedServiceAvailable(Context context)
    {
        var result = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(context);
        return result == ConnectionResult.Success;
    }

    public async Task<IMaybe<GpsLocation>> GetGpsLocation(int timeout)
    {
        // The timeout is in milliseconds, as CancellationTokenSource takes it.
        var hasPermissions = await _permissionHandler.RequestPermissionAsync(GpsServiceFactory.RequiredPerms) == Permission.Granted;
        if (!hasPermissions || !await IsGpsAvailable()) return Actually.No<GpsLocation>();

        var taskSource = new TaskCompletionSource<IMaybe<GpsLocation>>();
        _callbacks.Add(locationResult => taskSource.TrySetResult(locationResult));
        using var cancellationTokenSource = new CancellationTokenSource(timeout);
        try
        {
            // A cancelled task makes the await throw, and the catch below turns that into No.
            cancellationTokenSource.Token.Register(() => taskSource.TrySetCanceled());
            _locationProvider.RequestLocationUpdates(new LocationRequest().SetPriority(LocationRequest.PriorityHighAccuracy)!,
                this, global::Android.OS.Looper.MainLooper);
            // Only the first fix counts, because TrySetResult ignores any later calls.
            return await taskSource.Task;
        }
        catch
        {
            return Actually.No<GpsLocation>();
        }
        finally
        {
            // Whatever the outcome, the waiters are dropped and the updates removed so the
            // provider stops calling back; errors from the removal are ignored.
            _callbacks.Clear();
            try
            {
                await _locationProvider.RemoveLocationUpdatesAsync(this);
            }
            catch
            {
                /* ignore */
            }
        }
    }

    /// <summary>
    /// Only checks, with no activity and no prompting.
    /// </summary>
    private async Task<bool> IsGpsAvailable() => await IsGpsAvailable(Actually.No<AppCompatActivity>(), false);

    public async Task<bool> IsGpsAvailable(IMaybe<AppCompatActivity> context, bool promptSolution)
    {
        var hasPermissions = _permissionHandler.HasPermissions(_context, GpsServiceFactory.RequiredPerms);
        // Permissions are only requested when prompting is allowed.
        if (!hasPermissions & promptSolution)
        {
            var result = await _permissionHandler.RequestPermissionAsync(GpsServiceFactory.RequiredPerms);
            if (result == Permission.Granted) hasPermissions = true;
        }

        if (!hasPermissions) return false;

        var request = new LocationSettingsRequest.Builder().AddLocationRequest(new LocationRequest().SetPriority(LocationRequest.PriorityHighAccuracy)!).Build();
        var client = LocationServices.GetSettingsClient(_context);
        try
        {
            using var result = await client.CheckLocationSettingsAsync(request);
            return result.LocationSettingsStates!.IsLocationUsable;
        }
        catch (ResolvableApiException ex)
        {
            if (promptSolution && context.IsSome())
            {
                var taskSource = new TaskCompletionSource<Result>();
                _activateGpsCallback = Actually.Yes<Action<Result>>(result => taskSource.TrySetResult(result));
                // The dialog result comes back through the activity's result, keyed by
                // GpsLocationSettingsResultKey; unless it reaches OnActivityResultHandler, the
                // await below never finishes.
                context.IfSome(activity => ex.StartResolutionForResult(activity, GpsServiceFactory.GpsLocationSettingsResultKey));
                var resolveResult = await taskSource.Task;
                try
                {
                    // After the user accepts, the check runs again, and that may prompt again.
                    if (resolveResult == Result.Ok) return await IsGpsAvailable(context, true);
                }
                catch
                {
                    /* ignore */
                }
            }

            return false;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Returns true only for this service's request code, so the caller knows the result was
    /// handled here.
    /// </summary>
    public bool OnActivityResultHandler(int requestCode, Result resultCode)
    {
        if (requestCode != GpsServiceFactory.GpsLocationSettingsResultKey) return false;
        RequestedResult(resultCode);
        return true;
    }

    public void SetTranslation(IGpsStrings gpsStrings)
    {
    }

    /// <summary>
    /// Fires the pending callback once and clears it; if none is pending, nothing happens.
    /// </summary>
    private void RequestedResult(Result result) => _activateGpsCallback.IfSome(cb =>
    {
        cb(result);
        _activateGpsCallback = Actually.No<Action<Result>>();
    });
}

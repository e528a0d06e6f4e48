/*
 * Obtains a single location fix through the Google Play fused location provider and checks
 * location settings, optionally letting the user resolve them. GetGpsLocation registers a one-shot
 * callback, requests high-accuracy updates with this object as the LocationCallback, and waits for
 * OnLocationResult or the timeout. IsGpsAvailable asks the settings client whether location is
 * usable. When the settings client reports a resolvable problem, it starts the resolution screen
 * and waits until OnActivityResultHandler passes back the result code. After an Ok result it
 * checks again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Android.NG.Shared.Dialog;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Gps;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.OS;
using Android.Runtime;
using ElbeRix.Flow.Client.Presenter.Shared.Gps;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Gps;

public class FusedLocationService : LocationCallback, IAndroidGpsService
{
  private readonly Context _context;
  private readonly PermissionHandler _permissionHandler;
  private readonly IFusedLocationProviderClient _locationProvider;
  private readonly List<Action<IMaybe<GpsLocation>>> _callbacks = new();
  private IMaybe<Action<Result>> _activateGpsCallback = Actually.No<Action<Result>>();

  public FusedLocationService(Context context, PermissionHandler permissionHandler)
  {
    _context = context;
    _permissionHandler = permissionHandler;
    _locationProvider = LocationServices.GetFusedLocationProviderClient(context);
  }

  public override void OnLocationResult(LocationResult result)
  {
    _callbacks.ToList().ForEach(action =>
    {
      // A null or empty batch still completes waiting callers, with an empty result.
      action.Invoke(result?.Locations?.Any() == true ? Actually.Yes(GetBestLocation(result)) : Actually.No<GpsLocation>());
    });
    _callbacks.Clear();
    base.OnLocationResult(result);
  }

  private GpsLocation GetBestLocation(LocationResult result)
  {
    // Accuracy is an error radius, so the smallest wins: fixes at 12 and 5 give the 5 one.
    var l = result.Locations.OrderBy(l => l.Accuracy).First();

    return new GpsLocation
    {
      Latitude = l.Latitude, Longitude = l.Longitude, Altitude = l.Altitude
    };
  }

  /// <summary>
  /// Used by the factory to choose between this class and the platform LocationManager service.
  /// </summary>
  public static bool IsFusedServiceAvailable(Context context)
  {
    return GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(context) == ConnectionResult.Success;
  }

  public async Task<IMaybe<GpsLocation>> GetGpsLocation(int timeout)
  {
    if (await _permissionHandler.RequestPermissionAsync(GpsServiceFactory.RequiredPerms) == Permission.Denied
        || await IsGpsAvailable() == false)
    {
      return Actually.No<GpsLocation>();
    }

    var taskSource = new TaskCompletionSource<IMaybe<GpsLocation>>();
    // The timeout is in milliseconds. If it expires, the task is canceled and the catch returns an
    // empty result.
    using var ct = new CancellationTokenSource(timeout);

    try
    {
      _callbacks.Add(locationResult => { taskSource.TrySetResult(locationResult); });
      ct.Token.Register(() => { taskSource.TrySetCanceled(); }, false);
      // Updates are delivered on the main looper, so OnLocationResult runs on the UI thread.
      _locationProvider.RequestLocationUpdates(new LocationRequest().SetPriority(LocationRequest.PriorityHighAccuracy),
        this, Looper.MainLooper);
      return await taskSource.Task;
    }
    catch (Exception _)
    {
      return Actually.No<GpsLocation>();
    }
    finally
    {
      try
      {
        _callbacks.Clear();
        // Unsubscribing is awaited inside finally; failures are ignored so the result stands.
        await _locationProvider.RemoveLocationUpdatesAsync(this);
      }
      catch
      {
        // ignored
      }
    }
  }

  private async Task<bool> IsGpsAvailable()
  {
    return await IsGpsAvailable(Actually.No<AndroidX.AppCompat.App.AppCompatActivity>(), false);
  }

  public async Task<bool> IsGpsAvailable(IMaybe<AndroidX.AppCompat.App.AppCompatActivity> context, bool promptSolution)
  {
    var hasPermissions = _permissionHandler.HasPermissions(_context, GpsServiceFactory.RequiredPerms);

    if (!hasPermissions && promptSolution
        && await _permissionHandler.RequestPermissionAsync(GpsServiceFactory.RequiredPerms) == Permission.Granted)
    {
      hasPermissions = true;
    }

    // Without permissions the settings client is never consulted.
    if (!hasPermissions)
    {
      return false;
    }

    var locationRequest = new LocationRequest().SetPriority(LocationRequest.PriorityHighAccuracy);

    var builder = new LocationSettingsRequest.Builder()
      .AddLocationRequest(locationRequest);

    var settingsClient = LocationServices.GetSettingsClient(_context);
    try
    {
      // The settings check throws ResolvableApiException when the user can fix the settings
      // through a system dialog.
      using var result = await settingsClient.CheckLocationSettingsAsync(builder.Build());
      return result.LocationSettingsStates.IsLocationUsable;
    }
    catch (ResolvableApiException ex)
    {
      // try prompt location settings
      if (promptSolution && context.IsSome())
      {
        var taskSource = new TaskCompletionSource<Result>();
        // Unlike the platform service, the callback carries the real Result code from the
        // resolution screen.
        _activateGpsCallback = Actually.Yes<Action<Result>>(result => { taskSource.TrySetResult(result); });
        context.IfSome(activity => { ex.StartResolutionForResult(activity, GpsServiceFactory.GpsLocationSettingsResultKey); });
        // The wait ends only when RequestedResult runs, which happens through
        // OnActivityResultHandler receiving the settings request code.
        var result = await taskSource.Task;
        try
        {
          if (result == Result.Ok)
          {
            // Re-checks with prompting still enabled, so unresolved settings can lead to another
            // prompt; errors here fall through to false.
            return await IsGpsAvailable(context, true);
          }
        }
        catch
        {
          // ignored
        }
      }

      return false;
    }
    catch
    {
      // Any other failure of the settings check counts as unavailable.
      return false;
    }
  }

  public bool OnActivityResultHandler(int requestCode, [GeneratedEnum] Result resultCode)
  {
    if (requestCode != GpsServiceFactory.GpsLocationSettingsResultKey)
    {
      return false;
    }

    // The result code is forwarded to the pending wait, which decides whether to re-check.
    RequestedResult(resultCode);
    return true;
  }

  private void RequestedResult(Result result)
  {
    _activateGpsCallback.IfSome(cb =>
    {
      cb.Invoke(result);
      _activateGpsCallback = Actually.No<Action<Result>>();
    });
  }
}

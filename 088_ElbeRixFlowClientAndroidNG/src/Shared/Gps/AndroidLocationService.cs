/*
 * Obtains a single location fix through the platform LocationManager and reports whether location
 * can be used, optionally asking the user to turn it on. GetGpsLocation registers a one-shot
 * callback in _callbacks, subscribes this object to the network and GPS providers, and waits for
 * OnLocationChanged or the timeout, then always unsubscribes. The prompting form of IsGpsAvailable
 * shows a dialog and waits on a task completed through _activateGpsCallback. RequestedResult
 * completes that task, and OnActivityResultHandler calls it, so the host activity must forward its
 * activity results there.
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
using Android.Locations;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.App;
using AndroidX.Core.Location;
using ElbeRix.Flow.Client.Presenter.Shared.Gps;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Gps;

public class AndroidLocationService : Java.Lang.Object, IAndroidGpsService, ILocationListener
{
  private readonly Context _context;
  private readonly PermissionHandler _permissionHandler;
  private readonly IGpsStrings _gpsStrings;
  /// <summary>
  /// One-shot consumers of the next fix; each entry is invoked at most once and then cleared.
  /// </summary>
  private readonly List<Action<IMaybe<GpsLocation>>> _callbacks = new();
  private readonly LocationManager _locationManager;
  /// <summary>
  /// Completes a pending prompt wait in IsGpsAvailable; empty when no prompt is outstanding.
  /// </summary>
  private IMaybe<Action> _activateGpsCallback = Actually.No<Action>();

  public AndroidLocationService(Context context, PermissionHandler permissionHandler, IGpsStrings gpsStrings)
  {
    _context = context;
    _permissionHandler = permissionHandler;
    _gpsStrings = gpsStrings;
    _locationManager = context.GetSystemService(Context.LocationService) as LocationManager;
  }

  public async Task<IMaybe<GpsLocation>> GetGpsLocation(int timeout)
  {
    if (await _permissionHandler.RequestPermissionAsync(GpsServiceFactory.RequiredPerms) == Permission.Denied
        || await IsGpsAvailable() == false)
    {
      return Actually.No<GpsLocation>();
    }

    var taskSource = new TaskCompletionSource<IMaybe<GpsLocation>>();
    // The timeout is in milliseconds: with 5000 and no fix, the token cancels the task after five
    // seconds, the await throws, and the catch returns an empty result.
    using var ct = new CancellationTokenSource(timeout);

    try
    {
      // Registered before any updates are requested so an immediate fix is not lost; TrySetResult
      // makes late or repeated calls harmless.
      _callbacks.Add(locationResult => { taskSource.TrySetResult(locationResult); });
      ct.Token.Register(() => { taskSource.TrySetCanceled(); }, false);

      // If neither provider is enabled, nothing is requested and only the timeout ends the wait.
      // Updates are asked for at 500 ms and 1 m minimum intervals.
      if (_locationManager.IsProviderEnabled(LocationManager.NetworkProvider))
      {
        _locationManager.RequestLocationUpdates(LocationManager.NetworkProvider, 500, (float)1.0, this);
      }

      if (_locationManager.IsProviderEnabled(LocationManager.GpsProvider))
      {
        _locationManager.RequestLocationUpdates(LocationManager.GpsProvider, 500, (float)1.0, this);
      }

      return await taskSource.Task;
    }
    catch (Exception _)
    {
      return Actually.No<GpsLocation>();
    }
    finally
    {
      // Cleanup errors are swallowed so they never replace the value already being returned.
      try
      {
        _callbacks.Clear();
        _locationManager.RemoveUpdates(this);
      }
      catch
      {
        // ignored
      }
    }
  }

  private async Task<bool> IsGpsAvailable()
  {
    // Non-prompting check: no activity, so neither permission requests nor dialogs happen.
    return await IsGpsAvailable(Actually.No<AppCompatActivity>(), false);
  }

  public async Task<bool> IsGpsAvailable(IMaybe<AppCompatActivity> context, bool promptSolution)
  {
    var hasPermissions = _permissionHandler.HasPermissions(_context, GpsServiceFactory.RequiredPerms);
    if (!hasPermissions && promptSolution
        && await _permissionHandler.RequestPermissionAsync(GpsServiceFactory.RequiredPerms) == Permission.Granted)
    {
      hasPermissions = true;
    }

    // Reads the current location switch before deciding whether to prompt.
    var isGpsEnabled =
      LocationManagerCompat.IsLocationEnabled(_context.GetSystemService(Context.LocationService) as
        LocationManager);

    // Prompting needs both permission and an activity to host the dialog; otherwise the plain
    // result below is returned.
    if (promptSolution && hasPermissions && !isGpsEnabled && context.IsSome())
    {
      var taskSource = new TaskCompletionSource<Result>();

      // The Result value is unused here; the enabled state is re-read after the wait instead.
      _activateGpsCallback = Actually.Yes<Action>(() => { taskSource.TrySetResult(Result.Canceled); });
      context.IfSome(activity =>
      {
        var dialogViewer = new DialogViewer(activity);
        dialogViewer.ShowQuestionDialog(_gpsStrings.EnableGpsTitle, _gpsStrings.EnableGpsMessage,
          false, _gpsStrings.Yes, _gpsStrings.No, () =>
          {
            var intent = new Intent(global::Android.Provider.Settings.ActionLocationSourceSettings);
            activity.StartActivityForResult(intent, GpsServiceFactory.GpsLocationSettingsResultKey);
          }, RequestedResult, true);
      });

      await taskSource.Task;

      return LocationManagerCompat.IsLocationEnabled(_context.GetSystemService(Context.LocationService) as
        LocationManager);
    }

    return isGpsEnabled && hasPermissions;
  }

  public void OnLocationChanged(Location location)
  {
    // Iterates a copy because a callback's continuation can clear _callbacks during the loop.
    _callbacks.ToList().ForEach(action =>
    {
      action.Invoke(Actually.Yes(new GpsLocation
      {
        Altitude = location.Altitude,
        Longitude = location.Longitude,
        Latitude = location.Latitude
      }));
    });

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
  /// Returns true when the request code is the settings key, meaning the result was consumed here.
  /// </summary>
  public bool OnActivityResultHandler(int requestCode, [GeneratedEnum] Result resultCode)
  {
    if (requestCode != GpsServiceFactory.GpsLocationSettingsResultKey)
    {
      return false;
    }

    RequestedResult();
    return true;
  }

  private void RequestedResult()
  {
    // Fires the pending callback once and resets it, so a second activity result does nothing.
    _activateGpsCallback.IfSome(cb =>
    {
      cb.Invoke();
      _activateGpsCallback = Actually.No<Action>();
    });
  }
}

/*
 * Creates the location service for a context: the fused provider when Google Play services are
 * available, otherwise the platform LocationManager service. Both services share the constants
 * held here.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Gps;
using Android.Content;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Gps;

public static class GpsServiceFactory
{
  /// <summary>
  /// Request code for settings activities; both services match it in OnActivityResultHandler.
  /// </summary>
  public const int GpsLocationSettingsResultKey = 24747;

  /// <summary>
  /// Both fine and coarse location permissions are requested together.
  /// </summary>
  public static readonly string[] RequiredPerms = new[]
  { global::Android.Manifest.Permission.AccessFineLocation, global::Android.Manifest.Permission.AccessCoarseLocation };

  public const int DefaultTimeout = 5000;

  public static IAndroidGpsService GetGpsService(Context context, PermissionHandler permissionHandler, IGpsStrings gpsStrings)
  {
    if (FusedLocationService.IsFusedServiceAvailable(context))
    {
      return new FusedLocationService(context, permissionHandler);
    }

    return new AndroidLocationService(context, permissionHandler, gpsStrings);
  }
}

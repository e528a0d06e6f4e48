/*
 * Picks the GPS service: the fused provider when Google Play Services is available, otherwise
 * AndroidLocationService. Also holds the constants both services share.
 */
using Android.Content;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Gps;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Gps;

public static class GpsServiceFactory
{
    /// <summary>
    /// Request code for the location-settings dialog, matched in OnActivityResultHandler.
    /// </summary>
    public const int GpsLocationSettingsResultKey = 24747;
    public const int DefaultTimeout = 5000;

    /// <summary>
    /// Fine and coarse location are always requested together.
    /// </summary>
    public static readonly string[] RequiredPerms = { global::Android.Manifest.Permission.AccessFineLocation, global::Android.Manifest.Permission.AccessCoarseLocation };

    public static IAndroidGpsService GetGpsService(Context context, PermissionHandler permissionHandler, IGpsStrings gpsStrings)
    {
        if (FusedLocationService.IsFusedServiceAvailable(context)) return new FusedLocationService(context, permissionHandler);
        return new AndroidLocationService(context, permissionHandler, gpsStrings);
    }
}

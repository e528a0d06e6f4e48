/*
 * Returns display density relative to the 160 dpi baseline; 480 dpi gives 3.0.
 */
using Android.Content;

namespace ElbeRix.Flow.Client.Android.NG.Shared;

public static class ContextExtensions
{
    public static float GetScaleFactor(this Context context)
    {
        var displayMetrics = context.Resources.DisplayMetrics;
        return (int)displayMetrics.DensityDpi / 160f;
    }
}

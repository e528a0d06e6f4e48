/*
 * Wraps a packed ARGB integer as an Android Color value.
 */
using Android.Graphics;

namespace ElbeRix.Flow.Client.Android.NG.Shared;

public static class AndroidColorExtension
{
    public static Color ToAndroidColor(this int color) =>
        new Color(color);
}

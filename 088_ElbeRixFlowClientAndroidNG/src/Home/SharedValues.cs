/*
 * Provides two fixed grey colors, darker for the status bar and lighter for the action bar.
 */
using Android.Graphics;
using Color = Android.Graphics.Color;

namespace ElbeRix.Flow.Client.Android.NG.Home;

public static class SharedValues
{
    public static Color StatusBarColor { get; } = new Color(60, 60, 60);
    public static Color ActionBarColor { get; } = new Color(214, 214, 214);

}

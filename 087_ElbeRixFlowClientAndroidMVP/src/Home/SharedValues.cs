/*
 * Fixed RGB colours for the home screens: a dark gray status bar and a light gray action bar.
 */
using Android.Graphics;

namespace ElbeRix.Flow.Client.Android.MVP.Home
{
    public static class SharedValues
    {
        public static Color StatusBarColor { get; } = new Color(60, 60, 60);
        public static Color ActionBarColor { get; } = new Color(214, 214, 214);
    }
}

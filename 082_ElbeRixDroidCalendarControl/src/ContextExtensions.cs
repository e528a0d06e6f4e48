/*
 * Converts dp to px using DensityDpi / 160: at 480 dpi, 10 dp gives 30 px.
 */
using Android.Content;

namespace ElbeRix.Droid.CalendarControl
{
    public static class ContextExtensions
    {
        public static int DpToPx(this Context context, float dp)
            => (int)(dp * ((int)context.Resources.DisplayMetrics.DensityDpi / 160f));
    }
}

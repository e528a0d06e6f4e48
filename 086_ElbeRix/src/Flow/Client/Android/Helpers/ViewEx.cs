/*
 * Converts between density-independent pixels and physical pixels, from either a Context or a
 * View, by scaling with the screen density in dpi over the 160 dpi baseline.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;

namespace ElbeRix.Flow.Client.Android.Helpers
{
    static class ViewEx
    {
        /// <summary>
        /// Results truncate toward zero: at 480 dpi the factor is 3, so 10.5 dp gives 31 px.
        /// </summary>
        public static int DpToPx(this Context context, float dp) => (int)(dp * (((int)context.Resources.DisplayMetrics.DensityDpi / 160f)));
        public static int DpToPx(this View view, float dp) => (int)(dp * (((int)view.Resources.DisplayMetrics.DensityDpi / 160f)));
        public static int PxToDp(this Context context, int px) => (int)(px / (((int)context.Resources.DisplayMetrics.DensityDpi / 160f)));
        public static int PxToDp(this View view, int px) => (int)(px / (((int)view.Resources.DisplayMetrics.DensityDpi / 160f)));
    }
}

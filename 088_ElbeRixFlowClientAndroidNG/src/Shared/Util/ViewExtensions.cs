/*
 * Visibility, orientation and density helpers for views and contexts; the conversions scale by
 * DensityDpi divided by the 160 dpi default density.
 */
using Android.Content;
using Android.Util;
using Android.Views;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Util
{
    internal static class ViewExtensions
    {
        /// <summary>
        /// False means Gone, so the view gives up its layout space rather than merely being hidden.
        /// </summary>
        public static void SetConditionalVisibility(this View view, bool flag)
        {
            view.Visibility = flag ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// At 480 dpi the factor is 3, so 10 dp gives 30 px; the int cast truncates any fraction.
        /// </summary>
        public static int DpToPx(this View view, float dp)
        {
            var displayMetrics = view.Resources.DisplayMetrics;
            return (int)(dp * ((int)displayMetrics.DensityDpi / (float)DisplayMetricsDensity.Default));
        }

        public static int DpToPx(this Context context, float dp)
        {
            var displayMetrics = context.Resources.DisplayMetrics;
            return (int)(dp * ((int)displayMetrics.DensityDpi / (float)DisplayMetricsDensity.Default));
        }

        /// <summary>
        /// Inverse of DpToPx, also truncated: at 480 dpi, 31 px gives 10.33 and returns 10, while
        /// PxToDpFloat keeps the 10.33.
        /// </summary>
        public static int PxToDp(this Context context, int px)
        {
            var displayMetrics = context.Resources.DisplayMetrics;
            return (int)(px / ((int)displayMetrics.DensityDpi / (float)DisplayMetricsDensity.Default));
        }

        public static float PxToDpFloat(this Context context, float px)
        {
            var displayMetrics = context.Resources.DisplayMetrics;
            return px / ((int)displayMetrics.DensityDpi / (float)DisplayMetricsDensity.Default);
        }

        public static bool IsLandscape(this Context context)
        {
            return context.Resources.Configuration.Orientation == global::Android.Content.Res.Orientation.Landscape;
        }
    }
}

/*
 * View and Context helpers for conditional visibility, dp and pixel conversion using the screen
 * density in dpi divided by 160, and landscape detection.
 */
using Android.Content;
using Android.Content.Res;
using Android.Views;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Util {
    internal static class ViewExtensions {
        public static void SetConditionalVisibility(this View view, bool flag) {
            // False uses Gone rather than Invisible, so the view also frees its layout space.
            view.Visibility = flag ? ViewStates.Visible : ViewStates.Gone;
        }

        public static int DpToPx(this View view, float dp) {
            var metrics = view.Resources.DisplayMetrics;
            // Example: at 480 dpi the factor is 3, so 16 dp gives 48 px. The int cast truncates
            // any fraction.
            var pixels = dp * ((int) metrics.DensityDpi / 160f);
            return (int) pixels;
        }
    
        public static int DpToPx(this Context context, float dp) {
            var metrics = context.Resources.DisplayMetrics;
            var pixels = dp * ((int) metrics.DensityDpi / 160f);
            return (int) pixels;
        }

        public static int PxToDp(this Context context, int px) {
            var metrics = context.Resources.DisplayMetrics;
            // Example: at 420 dpi the factor is 2.625, so 100 px gives 38.09, truncated to 38 dp.
            var dp = px / ((int) metrics.DensityDpi / 160f);
            return (int) dp;
        }

        public static float PxToDpFloat(this Context context, float px) {
            var metrics = context.Resources.DisplayMetrics;
            // Same conversion as PxToDp but keeps the fraction.
            return px / ((int) metrics.DensityDpi / 160f);
        }

        /// <summary>
        /// A square or undefined orientation counts as not landscape.
        /// </summary>
        public static bool IsLandscape(this Context context) => context.Resources.Configuration.Orientation == Orientation.Landscape;
    }
}

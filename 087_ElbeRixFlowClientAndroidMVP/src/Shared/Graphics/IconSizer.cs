/*
 * Maps the screen density bucket to a base icon size in pixels. The size is computed lazily once
 * and exposed as 30 percent of that value.
 */
using Android.Util;
using System;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Graphics
{
    public class IconSizer
    {
        private readonly Lazy<int> _standardIconSize;

        public IconSizer(DisplayMetrics displayMetrics)
        {
            DisplayMetrics = displayMetrics;
            _standardIconSize = new Lazy<int>(CalculateStandardIconSize);
        }

        /// <summary>
        /// For High density: 96 * 0.3 = 28.8, which is truncated to 28.
        /// </summary>
        public int StandardIconSize => (int)(_standardIconSize.Value * 0.3);

        private DisplayMetrics DisplayMetrics { get; }

        private int CalculateStandardIconSize()
        {
            switch (DisplayMetrics.DensityDpi)
            {
                case DisplayMetricsDensity.Low:
                {
                    return 48;
                }
                case DisplayMetricsDensity.Medium:
                {
                    return 64;
                }

                case DisplayMetricsDensity.High:
                {
                    return 96;
                }

                case DisplayMetricsDensity.Xhigh:
                {
                    return 128;
                }
                
                case DisplayMetricsDensity.Xxhigh:
                {
                    return 192;
                }
                // Any bucket not listed above, including densities between the named ones, gets
                // 256.
                default:
                {
                    return 256;
                }
            }
        }
    }
}

/*
 * Picks a base icon size in pixels from the screen density bucket, computed once and lazily, and
 * exposes 30 percent of it as the standard icon size.
 */
using Android.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Graphics;

public class IconSizer
{
    private readonly Lazy<int> _standardIconSize;

    public IconSizer(DisplayMetrics displayMetrics)
    {
        DisplayMetrics = displayMetrics;
        _standardIconSize = new Lazy<int>(CalculateStandardIconSize);
    }

    /// <summary>
    /// The cast truncates toward zero: an xhigh screen gives 128 * 0.3 = 38.4, so the result is 38.
    /// </summary>
    public int StandardIconSize => (int)(_standardIconSize.Value * 0.3);

    private DisplayMetrics DisplayMetrics { get; }

    /// <summary>
    /// Any density that is not matched exactly, such as xxxhigh or an in-between dpi value, lands
    /// on the default of 256.
    /// </summary>
    private int CalculateStandardIconSize()
    {
        switch (DisplayMetrics.DensityDpi)
        {
            case DisplayMetricsDensity.Low:
                return 48;
            case DisplayMetricsDensity.Medium:
                return 64;
            case DisplayMetricsDensity.High:
                return 96;
            case DisplayMetricsDensity.Xhigh:
                return 128;
            case DisplayMetricsDensity.Xxhigh:
                return 192;
            default:
                return 256;
        }
    }
}

/*
 * Converts a chart size to a pixel height as a share of display height: 25%, 50% or 75%, with 50%
 * otherwise. For 2000 px that gives 500, 1000 or 1500.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.MVP.Shared;

public static class ChartSizeHelper
{
    public static int CalculateHeight(this global::Android.Content.Res.Resources resources, ChartSize size)
    {
        var displayHeight = resources.DisplayMetrics.HeightPixels;

        return size switch
        {
            ChartSize.Small => (int)(displayHeight * 0.25),
            ChartSize.Medium => (int)(displayHeight * 0.5),
            ChartSize.Large => (int)(displayHeight * 0.75),
            _ => (int)(displayHeight * 0.5)
        };
    }
}

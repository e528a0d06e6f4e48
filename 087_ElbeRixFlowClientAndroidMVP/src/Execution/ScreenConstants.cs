/*
 * Two fixed width thresholds in dp, read as properties, for choosing the medium and large layouts.
 */
namespace ElbeRix.Flow.Client.Android.MVP.Execution
{
    public static class ScreenConstants
    {
        // https://material.io/guidelines/layout/responsive-ui.html#responsive-ui-breakpoints
        public static int MinimumWidthDpForMediumLayout => 799;
        public static int MinimumWidthDpForLargeLayout => 1399;
    }
}

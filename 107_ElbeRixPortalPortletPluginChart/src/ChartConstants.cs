/*
 * Holds the plugin's code and description text as compile-time constants.
 */
namespace ElbeRix.Portal.PortletPlugin.Chart
{
    public static class ChartConstants
    {
        public const string Code = "Chart";
        public const string Description = "A portlet which allows display of data from an SQL as a chart";
    }
}

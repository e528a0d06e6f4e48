/*
 * Holds the ProcessOverview plugin code and description as compile-time constants.
 */
namespace ElbeRix.Portal.PortletPlugin.ProcessOverview
{

    public static class PoConstants
    {
        public const string Code = "ProcessOverview";
        public const string Description = "ProcessOverview";
    }
}

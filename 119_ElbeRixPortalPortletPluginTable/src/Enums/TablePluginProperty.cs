/*
 * Holds the property name under which Table mappers are stored.
 */
namespace ElbeRix.Portal.PortletPlugin.Table.Enums
{
    public static class TablePluginProperty
    {
        public static string Mappers = "mappers";
    }
}

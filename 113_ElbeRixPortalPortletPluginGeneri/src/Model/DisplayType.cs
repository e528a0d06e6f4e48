/*
 * String values compared against a request's DisplayType to choose the root filter.
 */
namespace ElbeRix.Portal.PortletPlugin.GenericTree.Model
{
    public class DisplayType
    {
        public static string Node = "Node";

        public static string ParentNode = "ParentNode";
    }
}

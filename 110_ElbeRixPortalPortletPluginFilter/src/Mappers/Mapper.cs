/*
 * Holds one settable string value named Lov, with no logic attached.
 */
namespace ElbeRix.Portal.PortletPlugin.Filter.Mappers
{
    public class Mapper
    {
        public string Lov { get; set; }
    }
}

/*
 * Holds one settable string property named Lov, with no other members or behavior.
 */
namespace ElbeRix.Portal.PortletPlugin.RecordView.Mappers
{
    public class Mapper
    {
        public string Lov { get; set; }
    }
}

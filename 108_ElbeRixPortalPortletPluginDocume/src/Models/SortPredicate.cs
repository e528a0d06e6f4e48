/*
 * Pairs a Code with an Order string; neither one is validated here.
 */
namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Models
{
    public class SortPredicate
    {
        public string Code { get; set; }
        public string Order { get; set; }
    }
}

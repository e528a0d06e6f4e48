/*
 * A plain pair of strings; nothing here validates either Key or Value.
 */
namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Models
{
    public class SearchPredicate
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}

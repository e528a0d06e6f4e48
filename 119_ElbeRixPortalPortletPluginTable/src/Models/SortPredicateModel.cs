/*
 * Column code and order for sorting, mapped by name onto SortPredicateDto.
 */
namespace ElbeRix.Portal.PortletPlugin.Table.Models
{
    public class SortPredicateModel
    {
        public string Code { get; set; }
        public string Order { get; set; }
    }
}

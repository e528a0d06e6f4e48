/*
 * Column code and order string for grouping, mapped by name onto GroupPredicateDto.
 */
namespace ElbeRix.Portal.PortletPlugin.Table.Models
{
    public class GroupPredicateModel
    {
        public string Code { get; set; }

        public string Order { get; set; }
    }
}

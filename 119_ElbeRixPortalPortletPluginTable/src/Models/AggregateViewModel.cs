/*
 * Memberless type that GroupViewModel instantiates as each group's aggregates value.
 */
namespace ElbeRix.Portal.PortletPlugin.Table.Models
{
    public class AggregateViewModel
    {
        public AggregateViewModel() { }
    }
}

/*
 * Empty model type with no members; GroupViewModel creates one per group.
 */
namespace ElbeRix.Portal.PortletPlugin.Table.Models
{
	public class AggregateViewModel
	{
		public AggregateViewModel() { }
	}
}

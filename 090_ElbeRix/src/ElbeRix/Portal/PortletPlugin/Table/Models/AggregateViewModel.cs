/*
 * Empty model class with no members.
 */
namespace ElbeRix.Portal.PortletPlugin.Table.Models
{
    public class AggregateViewModel
    {
    }
}

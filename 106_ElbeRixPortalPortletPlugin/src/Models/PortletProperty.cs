/*
 * Declares a model class that has no members.
 */
namespace ElbeRix.Portal.PortletPlugin.Models
{
    public class PortletProperty
    {
    }
}

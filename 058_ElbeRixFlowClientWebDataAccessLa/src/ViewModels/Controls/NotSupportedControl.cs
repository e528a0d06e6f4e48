/*
 * Control type that adds no members of its own to WebBaseControl.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class NotSupportedControl : WebBaseControl
    {
    }
}

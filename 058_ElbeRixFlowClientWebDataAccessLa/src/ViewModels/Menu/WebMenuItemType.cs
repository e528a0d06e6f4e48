/*
 * String names for the two menu item kinds: startable and inbox.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu
{
    public static class WebMenuItemType
    {
        public const string Startable = "startable";
        public const string Inbox = "inbox";
    }
}

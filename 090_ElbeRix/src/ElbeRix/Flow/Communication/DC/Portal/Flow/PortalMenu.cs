/*
 * Portal menu entry with a display title and a string identifier.
 */
namespace ElbeRix.Flow.Communication.DC.Portal.Flow
{
    public class PortalMenu
    {
        public string Title { get; set; }
        public string Id { get; set; }
    }
}

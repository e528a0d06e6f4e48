/*
 * Lists six translation kinds, from Label 0 to All 5.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Enums
{
    public enum TranslationType
    {
        Label,
        Portal,
        NavigationItem,
        PortletContainer,
        Portlet,
        All
    }
}

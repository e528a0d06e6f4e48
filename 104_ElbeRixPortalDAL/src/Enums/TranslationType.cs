/*
 * Kinds of item a Translation can belong to, stored in Translation.TranslationType.
 */
namespace ElbeRix.Portal.DAL.Enums
{
    public enum TranslationType
    {
        SystemLabel,
        Portal,
        Tab,
        PortletContainer,
        Portlet
    }
}

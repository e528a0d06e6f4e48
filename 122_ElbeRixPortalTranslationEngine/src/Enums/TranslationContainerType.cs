/*
 * Lists four container kinds as enum values: Portal, Tab, PortletContainer and Portlet.
 */
namespace ElbeRix.Portal.TranslationEngine.Enums
{
    public enum TranslationContainerType
    {
        Portal,
        Tab,
        PortletContainer,
        Portlet
    }
}

/*
 * Declares methods that turn a Tab, PortletContainer or Portlet entity into a context string.
 */
using ElbeRix.Portal.DAL.Entities.Portal;

namespace ElbeRix.Portal.TranslationEngine
{
    public interface ITranslationContextCreator
    {
        string GetTabContext(Tab tab);

        string GetPortletContainerContext(PortletContainer portletContainer);

        string GetPortletContext(Portlet portlet);
    }
}

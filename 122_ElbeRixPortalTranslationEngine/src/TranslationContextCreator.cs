/*
 * Builds the context strings stored on translation records. Each is a path of internal names
 * joined with " -> ", from the tab down to the element.
 */
using ElbeRix.Portal.DAL.Entities.Portal;

namespace ElbeRix.Portal.TranslationEngine
{
    public class TranslationContextCreator : ITranslationContextCreator
    {
        public string GetTabContext(Tab tab)
        {
            return tab.InternalName;
        }

        public string GetPortletContainerContext(PortletContainer portletContainer)
        {
            // For example, tab "main" and container "news" give "main -> news".
            return portletContainer.Section.Tab.InternalName + " -> " + portletContainer.InternalName;
        }

        public string GetPortletContext(Portlet portlet)
        {
            return portlet.PortletContainer.Section.Tab.InternalName + " -> " + portlet.PortletContainer.InternalName + " -> " + portlet.InternalName;
        }
    }
}

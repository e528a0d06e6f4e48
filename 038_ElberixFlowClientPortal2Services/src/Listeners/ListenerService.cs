/*
 * Passes plugin-code portlet lookups straight to the portlet service and returns its result
 * unchanged, with no filtering of its own.
 */
using Elberix.Flow.Client.Portal2.Dto;

namespace Elberix.Flow.Client.Portal2.Services.Listeners
{
    public class ListenerService : IListenerService
    {
        private readonly IPortletService portletService;

        public ListenerService(IPortletService portletService)
        {
            this.portletService = portletService ?? throw new ArgumentNullException(nameof(portletService));
        }

        public IEnumerable<PortletBaseDto> GetAvailablePortletsByPluginCode(IEnumerable<string> pluginCodes)
        {
            return portletService.GetPortletsByPluginCode(pluginCodes);
        }
    }
}

/*
 * Declares listing the portlets that are available for a given set of plugin codes.
 */
using Elberix.Flow.Client.Portal2.Dto;

namespace Elberix.Flow.Client.Portal2.Services.Listeners
{
    public interface IListenerService
    {
        IEnumerable<PortletBaseDto> GetAvailablePortletsByPluginCode(IEnumerable<string> pluginCodes);
    }
}

/*
 * Returns the portlets that the listener service reports as available for a posted list of plugin
 * codes. NcAuthorize sits on the class, so it applies to the one action.
 */
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Services.Listeners;
using Elberix.Flow.Client.Portal2.Web.Api.Filters;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Listeners
{
    [Route("api/listeners/portlets")]
    [NcAuthorize]
    public class ListenersController : ControllerBase
    {
        private readonly IListenerService listenerService;

        public ListenersController(IListenerService listenerService)
        {
            this.listenerService = listenerService ?? throw new ArgumentNullException(nameof(listenerService));
        }

        [HttpPost]
        public IEnumerable<PortletBaseDto> Post([FromBody] IEnumerable<string> pluginCodes)
        {
            // The codes are passed through unchanged, so the service decides how empty or unknown
            // codes are handled.
            return listenerService.GetAvailablePortletsByPluginCode(pluginCodes);
        }
    }
}

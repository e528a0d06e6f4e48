/*
 * Forwards web client and portal information to the component-to-Flow-Home service, blocking each
 * request until the asynchronous send completes.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Requests;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Services;
using NServiceKit.ServiceInterface;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Api
{
    /// <summary>
    /// Derives from Service directly rather than BaseService, so no headers are read and no session
    /// is loaded, locked or saved.
    /// </summary>
    public class ComponentToFlowHomeStackService : Service
    {
        private IComponentToFlowHomeService ComponentToFlowHomeService { get; }

        public ComponentToFlowHomeStackService(IComponentToFlowHomeService componentToFlowHomeService)
        {
            ComponentToFlowHomeService = componentToFlowHomeService;
        }

        public void Post(WebClientToFlowHomeRequest flowHomeRequest)
        {
            Task.Run(() => ComponentToFlowHomeService.SendWebClientInfoToFlowHome(flowHomeRequest)).GetAwaiter().GetResult();
        }

        public void Post(PortalToFlowHomeRequest flowHomeRequest)
        {
            Task.Run(() => ComponentToFlowHomeService.SendPortalInfoToFlowHome(flowHomeRequest)).GetAwaiter().GetResult();
        }
    }
}

/*
 * Sends web client and portal information to FlowHome asynchronously; both methods return a Task
 * with no result.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Requests;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services
{
    public interface IComponentToFlowHomeService
    {
        Task SendWebClientInfoToFlowHome(WebClientToFlowHomeRequest flowHomeRequest);

        Task SendPortalInfoToFlowHome(PortalToFlowHomeRequest flowHomeRequest);
    }
}

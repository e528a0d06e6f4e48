/*
 * Supplies a FlowClient for a context, language and device; the user is optional.
 */
using System.Web;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces
{
    public interface IFlowClientProvider
    {
        FlowClient GetFlowClient(HttpContext context, string language, string deviceId, string user = null);
    }
}

/*
 * Health check for the partner management execution service; the worker manager base class, which
 * receives the service, supplies all of the checking logic.
 */
using Elberix.Connector.Service.Core.Areas.HealthCheck;
using Elberix.Connector.Service.Core.Areas.Partner.Services;

namespace Elberix.Connector.Service.Core.Areas.Partner.HealthCheck
{
    public class PartnerManagementExecutionServiceCheck : WorkerManagerHealthCheckBase<IPartnerManagementExecutionService>
    {
        public PartnerManagementExecutionServiceCheck(IPartnerManagementExecutionService service) : base(service)
        {
        }
    }
}

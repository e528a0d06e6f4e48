/*
 * Health check for the partner management queue service; it hands that service to the queue health
 * check base class, which does the work.
 */
using Elberix.Connector.Service.Core.Areas.HealthCheck;
using Elberix.Connector.Service.Core.Areas.Partner.Services;

namespace Elberix.Connector.Service.Core.Areas.Partner.HealthCheck
{
    public class PartnerQueueServiceHealthCheck : QueueServiceHealthCheckBase<IPartnerManagementQueueService>
    {
        public PartnerQueueServiceHealthCheck(IPartnerManagementQueueService queueService) : base(queueService)
        {
        }
    }
}

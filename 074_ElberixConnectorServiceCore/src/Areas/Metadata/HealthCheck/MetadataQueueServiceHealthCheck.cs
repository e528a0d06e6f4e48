/*
 * Health check for the metadata queue, closing QueueServiceHealthCheckBase over
 * IMetadataQueueService. All checking is inherited; the constructor only passes the queue service
 * on.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Elberix.Connector.Service.Core.Areas.HealthCheck;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.Service.Core.Areas.Queue.Repositories;

namespace Elberix.Connector.Service.Core.Areas.Metadata.HealthCheck
{
    public class MetadataQueueServiceHealthCheck : QueueServiceHealthCheckBase<IMetadataQueueService>
    {
        public MetadataQueueServiceHealthCheck(IMetadataQueueService queueService) : base(queueService)
        {
        }
    }
}

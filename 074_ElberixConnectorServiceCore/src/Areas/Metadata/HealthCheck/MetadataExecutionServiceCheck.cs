/*
 * Health check for the metadata execution service, built by closing WorkerManagerHealthCheckBase
 * over IMetadataExecutionService. The check logic is inherited, and the constructor only hands the
 * service to the base.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Elberix.Connector.Service.Core.Areas.HealthCheck;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.Service.Core.Areas.Queue.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;

namespace Elberix.Connector.Service.Core.Areas.Metadata.HealthCheck
{
    public class MetadataExecutionServiceCheck : WorkerManagerHealthCheckBase<IMetadataExecutionService>
    {
        public MetadataExecutionServiceCheck(IMetadataExecutionService service) : base(service)
        {
        }
    }
}

/*
 * Health check for the metadata response service, closing WorkerManagerHealthCheckBase over
 * IMetadataResponseService. Its behaviour is inherited, and the constructor just passes the
 * service to the base.
 */
using Elberix.Connector.Service.Core.Areas.HealthCheck;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Elberix.Connector.Service.Core.Areas.Runtime;

namespace Elberix.Connector.Service.Core.Areas.Metadata.HealthCheck
{
    public class MetadataResponseServiceCheck : WorkerManagerHealthCheckBase<IMetadataResponseService>
    {
        public MetadataResponseServiceCheck(IMetadataResponseService service) : base(service)
        {
        }
    }
}

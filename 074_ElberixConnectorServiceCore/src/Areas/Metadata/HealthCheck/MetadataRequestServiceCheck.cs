/*
 * Health check for the metadata request service, closing
 * RequestConsumerWorkerManagerHealthCheckBase over IMetadataRequestService. The base does the
 * checking, and the constructor only supplies the service.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Elberix.Connector.Service.Core.Areas.HealthCheck;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;

namespace Elberix.Connector.Service.Core.Areas.Metadata.HealthCheck
{
    public class MetadataRequestServiceCheck : RequestConsumerWorkerManagerHealthCheckBase<IMetadataRequestService>
    {
        public MetadataRequestServiceCheck(IMetadataRequestService service) : base(service)
        {
        }
    }
}

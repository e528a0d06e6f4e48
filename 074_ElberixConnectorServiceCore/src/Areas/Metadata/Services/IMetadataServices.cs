/*
 * Marker interfaces that give the metadata area's request and response worker managers their own
 * types for registration.
 */
using Elberix.Connector.Service.Core.Areas.Runtime.Services;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Services
{
    /// <summary>The worker manager that answers metadata requests.</summary>
    public interface IMetadataExecutionService : IWorkerManager
    {
    }

    public interface IMetadataRequestService : IRequestConsumerWorkerManager
    {
    }

    public interface IMetadataResponseService : IWorkerManager
    {
    }
}

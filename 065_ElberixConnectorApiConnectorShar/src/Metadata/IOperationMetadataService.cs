/*
 * Asynchronous contract that answers a metadata request with a metadata response.
 */
using System.Threading.Tasks;

namespace Elberix.Connector.ApiConnector.Shared.Metadata
{
    public interface IOperationMetadataService
    {
        Task<MetadataResponseMessage> GetMetadata(MetadataRequestMessage request);
    }
}

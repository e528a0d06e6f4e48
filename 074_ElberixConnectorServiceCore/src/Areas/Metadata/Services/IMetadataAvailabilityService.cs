using Elberix.Connector.Shared.Configuration.Model;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Services;

/// <summary>
/// Whether an operation may run on a connector configuration; the connector services' OData actions
/// ask it before queuing a call.
/// </summary>
public interface IMetadataAvailabilityService<TConfig> where TConfig : ConnectorConfigurationBase
{
    bool IsAvailable(string operationId, TConfig connectorConfig);
}

/// <summary>
/// Answers from the operation availability the metadata area keeps.
/// </summary>
public class MetadataAvailabilityService<TConfig>(IOperationAvailabilityService<TConfig> operationAvailabilityService) : IMetadataAvailabilityService<TConfig> where TConfig : ConnectorConfigurationBase
{
    public bool IsAvailable(string operationId, TConfig connectorConfig) => operationAvailabilityService.IsOperationAvailable(operationId, connectorConfig);
}

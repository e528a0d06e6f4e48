/*
 * Default IOperationAvailabilityService that treats every operation as available and stores
 * nothing. The check returns true, the disabled list is empty, and the setters complete at once
 * without effect. It works for any configuration type derived from ConnectorConfigurationBase.
 */
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Shared.Configuration.Model;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Services;

/// <summary>
/// A Metadata-specific implementation of <see cref="IOperationAvailabilityService{TConfig}"/> that returns trues as a default.
/// </summary>
public class OperationAvailabilityService<TConfig> : IOperationAvailabilityService<TConfig> where TConfig : ConnectorConfigurationBase
{
    /// <summary>
    /// Returns true for every operationId and configuration, including null or unknown ids.
    /// </summary>
    public bool IsOperationAvailable(string operationId, TConfig connectorConfig)
    {
        return true;
    }

    /// <summary>
    /// Builds the state from IsOperationAvailable using operation.Identifier, so the result is
    /// always available here. A null operation throws while reading Identifier.
    /// </summary>
    public OperationAvailabilityState CalculateAvailability(TConfig connectorConfig, OperationMetadata operation)
        => new() { IsOperationAvailable = IsOperationAvailable(operation.Identifier, connectorConfig) };

    /// <summary>
    /// Each call returns a new empty list inside an already completed task.
    /// </summary>
    public Task<List<string>> GetDisabledOperations(TConfig connectorConfig, CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<string>());
    }

    /// <summary>
    /// Completes at once. The requested availability is not stored, so later checks still return
    /// true.
    /// </summary>
    public Task SetAvailability(string operationId, bool isAvailable, TConfig connectorConfig, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Like SetAvailability, this ignores the list and completes at once, even for an empty or null
    /// list.
    /// </summary>
    public Task BulkSetAvailability(List<string> operations, bool isAvailable, TConfig connectorConfig, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }
}

using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Shared.Configuration.Model;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Services;

/// <summary>
/// Only disabled operations are stored, so any operation that is not listed counts as available.
/// </summary>
public interface IOperationAvailabilityService<TConfig> where TConfig : ConnectorConfigurationBase
{
	bool IsOperationAvailable(string operationId, TConfig connectorConfig);

	OperationAvailabilityState CalculateAvailability(TConfig connectorConfig, OperationMetadata operation);

	/// <summary>
	/// Returns the list of disabled operation identities for a connector.
	/// </summary>
	Task<List<string>> GetDisabledOperations(TConfig connectorConfig, CancellationToken cancellationToken);

	/// <summary>
	/// Set the availability of an operation for a connector.
	/// </summary>
	Task SetAvailability(string operationId, bool isAvailable, TConfig connectorConfig, CancellationToken cancellationToken);

	/// <summary>
	/// Set the availability of a group of operations for a connector.
	/// </summary>
	/// <param name="operations">The identities of all operations to update.</param>
	/// <param name="isAvailable">True to enable, false to disable.</param>
	/// <param name="connectorConfig">The configuration of the connector of interest.</param>
	/// <param name="cancellationToken">A cancellation token.</param>
	Task BulkSetAvailability(List<string> operations, bool isAvailable, TConfig connectorConfig, CancellationToken cancellationToken);
}

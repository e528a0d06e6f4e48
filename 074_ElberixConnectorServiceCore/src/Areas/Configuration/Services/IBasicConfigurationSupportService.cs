using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Services;

/// <summary>
/// Lookup contract for connector configurations. GetById takes only an id, while listing also needs
/// the request context.
/// </summary>
public interface IBasicConfigurationSupportService
{
	/// <summary>
	/// Checks whether the specified configuration exists
	/// </summary>
	/// <param name="configurationId">Id of the configuration in question</param>
	/// <param name="cancellationToken">Cancellation token</param>
	/// <returns>True, if the configuration exists</returns>
	Task<bool> ConfigurationExists(Guid configurationId, CancellationToken cancellationToken);

	/// <summary>
	/// Retrieves the list of current connectors
	/// </summary>
	/// <param name="requestContext">Context of the request</param>
	/// <param name="cancellationToken">Cancellation token</param>
	/// <returns>List of connectors</returns>
	Task<List<ConnectorConfigurationSlim>> ListConfigurations(IRequestContext requestContext, CancellationToken cancellationToken);

	/// <summary>
	/// Retrieves the connector with the specified id
	/// </summary>
	/// <param name="configurationId">Id of the connector in question</param>
	/// <param name="cancellationToken">Cancellation token</param>
	/// <returns>The connector</returns>
	Task<ConnectorConfigurationSlim> GetById(Guid configurationId, CancellationToken cancellationToken);
}

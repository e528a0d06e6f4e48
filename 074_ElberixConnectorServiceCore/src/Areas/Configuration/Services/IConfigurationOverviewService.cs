using Microsoft.Extensions.Logging;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Shared.Misc.Responses;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Services;

/// <summary>
/// Covers all configurations in the service, whatever their concrete type, so callers see them only
/// as ConnectorConfigurationBase.
/// </summary>
public interface IConfigurationOverviewService
{
	/// <summary>
	/// Return all configurations in the service
	/// </summary>
	/// <param name="token">Cancellation Token</param>
	/// <returns>All configurations in the service</returns>
	Task<IList<ConnectorConfigurationBase>> GetAllConfigurationsAsync(CancellationToken token);
	
	/// <summary>
	/// Test the connection against the remote implementation of this connector
	/// </summary>
	/// <param name="c">The configuration with which to test the connection.</param>
	/// <param name="token">Cancellation Token</param>
	Task<TestConnectionResults> TestConnection(ConnectorConfigurationBase c, CancellationToken token);
}

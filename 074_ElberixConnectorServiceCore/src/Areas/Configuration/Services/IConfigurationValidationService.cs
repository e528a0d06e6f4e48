using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Shared.Misc.Responses;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Services;

/// <summary>
/// The new() constraint lets an implementation create an empty T of the concrete configuration
/// type, for example as a baseline to compare against.
/// </summary>
public interface IConfigurationValidationService<T> where T : ConnectorConfigurationBase, new()
{
	/// <summary>
	/// Validates a configuration
	/// </summary>
	/// <param name="configuration">The configuration to validate</param>
	/// <param name="isNewConfiguration">Indicates whether the configuration is new</param>
	/// <param name="cancellationToken">A CancellationToken</param>
	Task<ConfigurationValidationResults> ValidateConfigurationAsync(T configuration, bool isNewConfiguration, CancellationToken cancellationToken);
		
	/// <summary>
	/// Validate basic credentials towards the resource system
	/// </summary>
	/// <param name="configuration">The connector configuration with which to try to connectors.</param>
	/// <param name="flowUser">The flow user currently executing the operation.</param>
	/// <param name="requestContext">The request context.</param>
	/// <param name="cancellationToken">A cancellation token to communicate aborts.&#160;</param>
	/// <returns>The result of testing the connection.</returns>
	Task<TestCredentialsResponse> TestCredentialsAsync(T configuration, string flowUser, IRequestContext requestContext, CancellationToken cancellationToken);
}

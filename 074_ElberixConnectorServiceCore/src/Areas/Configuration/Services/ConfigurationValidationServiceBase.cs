using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Shared.Misc.Responses;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Services;

/// <summary>
/// The validation a connector service gives its configuration: the checks of its own kind, and a
/// credential test against its resource system.
/// </summary>
public abstract class ConfigurationValidationServiceBase<T> : IConfigurationValidationService<T> where T : ConnectorConfigurationBase, new()
{
	public Task<ConfigurationValidationResults> ValidateConfigurationAsync(T configuration, bool isNewConfiguration, CancellationToken cancellationToken)
	{
		return SpecificValidateConfigurationAsync(configuration, isNewConfiguration, cancellationToken);
	}

	protected abstract Task<ConfigurationValidationResults> SpecificValidateConfigurationAsync(T configuration, bool isNewConfiguration, CancellationToken cancellationToken);

	public abstract Task<TestCredentialsResponse> TestCredentialsAsync(T configuration, string flowUser, IRequestContext requestContext, CancellationToken cancellationToken);
}

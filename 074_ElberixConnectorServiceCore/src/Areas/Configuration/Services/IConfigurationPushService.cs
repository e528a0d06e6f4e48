using System.Threading;
using System.Threading.Tasks;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Model;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Services;

/// <summary>
/// Service to inform partners if something related to the partner configures changes.
/// </summary>
public interface IConfigurationPushService
{
	/// <summary>
	/// Informs all registered partners, that a new configuration has been added.
	/// </summary>
	/// <param name="configuration">The data of the configuration to inform about.</param>
	/// <param name="originOfChangeOrNullIfFromService">If known, the partner that requested the configuration to be changed. Null if no specific origin is known.</param>
	Task PushConfigurationAddedAsync(CoreConnectorConfigurationBase configuration, CancellationToken cancellationToken, IPartner originOfChangeOrNullIfFromService = null);

	/// <summary>
	/// Informs all registered partners, that a configuration has been updated.
	/// </summary>
	/// <param name="configuration">The data of the configuration to inform about.</param>
	/// <param name="originOfChangeOrNullIfFromService">If known, the partner that requested the configuration to be changed. Null if no specific origin is known.</param>
	Task PushConfigurationUpdatedAsync(CoreConnectorConfigurationBase configuration, CancellationToken cancellationToken, IPartner originOfChangeOrNullIfFromService = null);

	/// <summary>
	/// Informs all registered partners, that a configuration has been deleted.
	/// </summary>
	/// <param name="configuration">The data of the configuration to inform about.</param>
	/// <param name="originOfChangeOrNullIfFromService">If known, the partner that requested the configuration to be changed. Null if no specific origin is known.</param>
	Task PushConfigurationDeletedAsync(CoreConnectorConfigurationBase configuration, CancellationToken cancellationToken, IPartner originOfChangeOrNullIfFromService = null);
}

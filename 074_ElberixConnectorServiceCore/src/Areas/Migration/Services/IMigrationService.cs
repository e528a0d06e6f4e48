/*
 * Upgrades an older task configuration, given as a string with its old version, against a
 * connector configuration, taking the requesting user and request context and returning
 * MigrateTaskResults.
 */
using Elberix.Connector.Service.Core.Areas.Migration.Model;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.Configuration.Model;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Migration.Services;

public interface IMigrationService<TConfig> where TConfig : ConnectorConfigurationBase
{
	Task<MigrateTaskResults> UpgradeTask(string oldTaskConfig, TConfig config, string oldVersion, string byUser, IRequestContext requestContext, CancellationToken cancellationToken);
}

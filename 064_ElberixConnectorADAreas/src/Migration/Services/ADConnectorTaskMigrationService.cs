/*
 * Rewrites legacy task configurations before the shared migration logic runs. If the stored
 * version is blank, whitespace or "legacy", three display-name elements in the raw configuration
 * text get " (obsolete)" appended. The rewritten string is then passed unchanged, with all other
 * arguments, to the base class UpgradeTask, which performs the actual upgrade.
 */
using Microsoft.Extensions.Logging;
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.Service.Core.Areas.Migration.Model;
using Elberix.Connector.Service.Core.Areas.Migration.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.AD.Areas.Migration.Services
{
    public class ADConnectorTaskMigrationService : AssemblyTaskMigrationService<ADConnectorConfiguration>
    {
        public ADConnectorTaskMigrationService(IAssemblyOperationMetadataService<ADConnectorConfiguration, global::Elberix.Connector.ApiConnector.Shared.Metadata.Model.AssemblyContainer, global::Elberix.Connector.ApiConnector.Shared.Metadata.Model.AssemblyMethodMetadata> metadataService, IKnownTypeRepository knownTypeRepository, ILogger<AssemblyTaskMigrationService<ADConnectorConfiguration>> logger) : base(metadataService, knownTypeRepository, logger)
        {
        }

        public override Task<MigrateTaskResults> UpgradeTask(string oldTaskConfig, ADConnectorConfiguration config, string oldVersion, string byUser, IRequestContext requestContext, CancellationToken cancellationToken)
        {
            // A null oldVersion also takes this branch; a null oldTaskConfig would throw on the
            // first Replace below.
            if (string.IsNullOrWhiteSpace(oldVersion) || oldVersion == "legacy")
            {
                // Plain ordinal text replacement on the serialized markup: only an element whose
                // text is exactly "Users" followed by the closing DisplayName tag matches, so
                // ">Users</DisplayName>" becomes ">Users (obsolete)</DisplayName>". Names such as
                // "All Users" are left alone.
                oldTaskConfig = oldTaskConfig.Replace(">Users</DisplayName>", ">Users (obsolete)</DisplayName>");
                oldTaskConfig = oldTaskConfig.Replace(">Groups</DisplayName>", ">Groups (obsolete)</DisplayName>");
                oldTaskConfig = oldTaskConfig.Replace(">User → Group</DisplayName>", ">User → Group (obsolete)</DisplayName>");
            }

            return base.UpgradeTask(oldTaskConfig, config, oldVersion, byUser, requestContext, cancellationToken);
        }
    }
}

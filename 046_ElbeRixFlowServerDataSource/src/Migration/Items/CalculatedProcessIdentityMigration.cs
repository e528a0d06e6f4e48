/*
 * Fills in CalculatedProcessIdentity for every stored process that lacks one. The process's
 * workflow version leads to a shared workflow header, then to its flow server object, then to that
 * object's application short name. When all three exist, the identity becomes shortName-N;
 * otherwise it falls back to the short-guid form of ProcessIdentity. N comes from a per-short-name
 * counter that is seeded once from storage, cached in shortNameCounters for the lifetime of this
 * instance, and saved after every increment.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Util;


namespace ElbeRix.Flow.Server.DataSource.Migration.Items
{
    public class CalculatedProcessIdentityMigration : IMigration
    {

        public Guid MigrationIdentifier { get; } = Guid.Parse("373e459a-5fde-4725-a1c7-b13b54c0dfdc");

        public string Name => "Calculate process identities where needed";

        public void ExecuteMigration(IServerDataSource dataSource)
        {
            foreach (var process in dataSource.ProcessSource.GetProcesses())
            {
                // Processes that already have an identity are skipped, so running this again
                // leaves them as they are.
                if (string.IsNullOrEmpty(process.CalculatedProcessIdentity))
                {
                    var shortNameId = CalculateShortNameIdOrNull(process, dataSource) ?? process.ProcessIdentity.ToShortGuid();
                    process.CalculatedProcessIdentity = shortNameId;
                    // Each process is saved as soon as it is computed, after its counter was saved.
                    dataSource.ProcessSource.InsertOrReplace(process);
                }
            }
        }

        /// <summary>
        /// Returns null at the first missing step: no header, no flow object, or an empty short
        /// name. A null here selects the short-guid fallback.
        /// </summary>
        private string CalculateShortNameIdOrNull(ServerProcess proc, IServerDataSource dataSource)
        {
            SharedDesignerWorkflowHeader workflowHeader = dataSource.WorkflowSource.GetSharedWorkflowHeaderByVersionOrNull(proc.WorkflowVersion);

            if (workflowHeader == null)
            {
                return null;
            }

            ServerFlowObject serverFlowObject = dataSource.FlowServerObjectSource.GetFlowServerObjectOrNull(workflowHeader.Identity);

            if (serverFlowObject == null)
            {
                return null;
            }

            string appShortName = serverFlowObject.Metadata.GetApplicationShortNameOrNull();

            if (String.IsNullOrEmpty(appShortName))
            {
                return null;
            }

            return GetNextShortName(appShortName, dataSource);
        }

        private string GetNextShortName(string shortName, IServerDataSource dataSource)
        {
            if (!shortNameCounters.ContainsKey(shortName))
            {
                // Seeds the cache from the stored LastNumber, or from 0 when no counter exists.
                // For example, a stored LastNumber of 4 for "HR" gives "HR-5" to the first process
                // and "HR-6" to the next.
                shortNameCounters.Add(shortName, dataSource.FlowServerObjectSource.GetServerAppShortNameCounterOrNull(shortName)?.LastNumber ?? 0);
            }

            var nextNumber = shortNameCounters[shortName] + 1;
            shortNameCounters[shortName] = nextNumber;
            dataSource.FlowServerObjectSource.SaveServerAppShortNameCounter(new ServerAppShortNameCounter(shortName, nextNumber));

            return $"{shortName}-{nextNumber}";
        }

        /// <summary>
        /// Instance state. DataSourceMigrator keeps a single static instance of this migration, so
        /// repeated runs within one process continue from the cached numbers without re-reading
        /// storage.
        /// </summary>
        private readonly Dictionary<string, int> shortNameCounters = new Dictionary<string, int>();
    }
}

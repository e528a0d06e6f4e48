using System.Collections.Generic;
using System.Collections.ObjectModel;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers
{
    /// <summary>The application portal datasource mapper.</summary>
    public class DatasourceImportMapper : IDatasourceImportMapper
    {
        /// <summary>Gets the workflow mapping.</summary>
        /// <value>The workflow mapping.</value>
        public IReadOnlyDictionary<string, WorkflowImportInput> WorkflowMapping { get; private set; }

        /// <summary>Gets the connector name mapping.</summary>
        /// <value>The connector name mapping.</value>
        public IReadOnlyDictionary<string, string> ConnectorMapping { get; private set; }

        /// <summary>Load the workflow and connector name mappers.</summary>
        /// <param name="workflows">A collection of workflows.</param>
        /// <param name="connectors">A collection of connectors.</param>
        public void SetupDatasourceMappers(IEnumerable<WorkflowImportInput> workflows, IEnumerable<ConnectorImportInput> connectors)
        {
            // Keyed by source id and source name; on duplicates the first entry wins and later
            // ones are silently dropped.
            Dictionary<string, WorkflowImportInput> workflowDictionary = new();
            Dictionary<string, string> connectorDictionary = new();
            foreach (ConnectorImportInput connector in connectors)
            {
                if (!connectorDictionary.ContainsKey(connector.SourceName))
                {
                    connectorDictionary.Add(connector.SourceName, connector.TargetName);
                }
            }

            // The mappings stay null until this method runs, so callers reading them before setup
            // get null.
            this.ConnectorMapping = new ReadOnlyDictionary<string, string>(connectorDictionary);
            foreach (WorkflowImportInput workflow in workflows)
            {
                if (!workflowDictionary.ContainsKey(workflow.SourceId))
                {
                    workflowDictionary.Add(workflow.SourceId, workflow);
                }
            }

            this.WorkflowMapping = new ReadOnlyDictionary<string, WorkflowImportInput>(workflowDictionary);
        }
    }
}

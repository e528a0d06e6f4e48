using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers
{
    /// <summary>
    /// This mapper is used internally by the TableConfigurationMapper
    /// and ListenerMapper to map the old datasources connectorID and workflowID 
    /// to new connectorID and workflowID.
    /// </summary>
    public interface IDatasourceImportMapper
    {
        /// <summary>
        /// Must be called before the mapping properties are read, because it fills them.
        /// </summary>
        void SetupDatasourceMappers(IEnumerable<WorkflowImportInput> workflows, IEnumerable<ConnectorImportInput> connectors);
        /// <summary>
        /// Maps old connector ids to new ones as strings.
        /// </summary>
        IReadOnlyDictionary<string, string> ConnectorMapping { get; }
        /// <summary>
        /// Maps old workflow ids to the matching workflow import input.
        /// </summary>
        IReadOnlyDictionary<string, WorkflowImportInput> WorkflowMapping { get; }
    }
}

/*
 * Asynchronous store of workflow versions: list them, add or delete one, and look up a version's
 * input and output metadata, its workflow, its XML or its connector tasks, each lookup keyed by a
 * version string.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using ElbeRix.Flow.Engine.Model;

namespace Elberix.Connector.Service.Core.Areas.Workflows
{
    public interface IWorkflowRepository
    {
        Task<List<DBModel.Workflow>> GetAllWorkflows(CancellationToken cancellationToken);
        /// <summary>
        /// Takes a Guid version ID with an int version number, the source partner's ID, the name,
        /// and three separate contents: workflow content, task content and XML.
        /// </summary>
        Task<int> AddWorkflow(Guid versionId, int version, Guid sourcePartnerId, string workflowName, string workflowContent, string taskContent, string workflowXml, CancellationToken cancellationToken);
        Task<List<InputParameterMetadata>> GetWorkflowInputMetadata(string workflowVersion, CancellationToken cancellationToken);
        Task<OutputParameterMetadata> GetWorkflowOutputMetadata(string workflowVersion, CancellationToken cancellationToken);
        Task<Workflow> GetWorkflow(string appVersion, CancellationToken cancellationToken);
        Task<string> GetWorkflowXml(string appVersion, CancellationToken cancellationToken);
        Task<ConnectorTaskCollection> GetConnectorTask(string workflowVersionId, CancellationToken cancellationToken);
        /// <summary>
        /// Deletes by the whole DBModel.Workflow object rather than by a version string.
        /// </summary>
        Task<int> DeleteWorkflow(DBModel.Workflow workflow, CancellationToken cancellationToken);
    }
}

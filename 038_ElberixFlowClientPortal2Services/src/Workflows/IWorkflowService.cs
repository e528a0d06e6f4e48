/*
 * Asynchronous workflow calls, each taking a sittingKey Guid. They fetch a data source workflow
 * config by workflow identifier, create a workflow and return its Guid, or list workflow tree
 * items for request parameters.
 */
using Elberix.Flow.Client.Portal2.Server.Communication.DataOverWorkflow;
using Elberix.Flow.Client.Portal2.Server.Communication.Portal;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;

namespace Elberix.Flow.Client.Portal2.Services.Workflows;

public interface IWorkflowService
{
    Task<SharedDataSourceWorkflowConfig> GetDataSourceWorkflowConfig(Guid sittingKey, Guid workflowIdentifier);
    Task<Guid> CreateWorkflow(Guid sittingKey, SharedPortalWorkflow sharedPortalWorkflow);
    Task<List<WorkflowTreeItem>> GetWorkflowItemsByParameter(Guid sittingKey, SharedPortalWorkflowRequest parameters);
}

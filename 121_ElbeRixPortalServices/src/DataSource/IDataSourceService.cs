/*
 * Contract for workflow-backed data sources per session key: reading a workflow's config, listing
 * workflow tree items by language, running a workflow data request, and reading the field names of
 * one output variable.
 */
using System;
using ElbeRix.Flow.Communication.DC.DataOverWorkflow;
using ElbeRix.Flow.Communication.DC.Portal.Flow;

namespace ElbeRix.Portal.Services.DataSource
{
    public interface IDataSourceService
    {
        SharedDataSourceWorkflowConfig GetDataSourceWorkflowConfig(Guid sittingKey, Guid workflowIdentifier);
        WorkflowTreeItem[] GetDataSourceWorkflowItems(Guid sittingKey, string language, bool includeDataSourceItems);
        WorkflowTreeItem[] GetDataSourceWorkflowList(Guid sittingKey, string language);
        SharedDataSourceWorkflowResponse GetWorkflowData(Guid sittingKey, SharedDataSourceWorkflowRequest dataSourceRequest);
        string[] GetWorkflowDataFieldNames(Guid sittingKey, Guid workflowIdentifier, string outputVariableName);
    }
}

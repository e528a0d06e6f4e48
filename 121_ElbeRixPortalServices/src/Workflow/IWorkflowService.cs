using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.DataOverWorkflow;
using ElbeRix.Flow.Communication.DC.Portal;
using ElbeRix.Flow.Communication.DC.Portal.Flow;

namespace ElbeRix.Portal.Services.Workflow
{

    /// <summary>
    /// Exposes methods to get and execute workflows and retrieve workflow infos
    /// </summary>
    public interface IWorkflowService
    {
      /// <summary>
      /// Gets all workflows that are assigned to machine bound models
      /// </summary>
      /// <param name="sittingKey"></param>
      /// <param name="login"></param>
      /// <param name="language"></param>
      /// <returns></returns>
      WorkflowTreeItem[] GetMachineWorkflowItems(string sittingKey, string login, string language);

      /// <summary>
      /// Gets the workflows.
      /// </summary>
      /// <param name="sittingKey">The sitting key.</param>
      /// <param name="login">The login.</param>
      /// <param name="language">The language.</param>
      /// <returns></returns>
      WorkflowTreeItem[] GetWorkflowItems(string sittingKey, string login, string language);

      /// <summary>
      /// Gets the Workflow Names
      /// </summary>
      /// <param name="sittingKey"></param>
      /// <param name="login"></param>
      /// <param name="language"></param>
      /// <returns></returns>
      Dictionary<string, string> GetWorkflowNames(string sittingKey, string login, string language);

      /// <summary>
      /// Retrieves all User InboxItems with parameters from database
      /// </summary>
      /// <param name="sittingKey">The unique identifier of Sitting</param>
      /// <param name="login">Username</param>
      /// <param name="language">laguage to load</param>
      /// <returns>For each workflow (if execution status is ready, running, inProgress and if there are writable instances or external instances without process)
      /// for every workflow and every writable instance return the inboxDefinitionKey (defined in OrderManagement table SortOfWork: InboxDefinitionID) 
      /// and instanceKey of assigned Order (CaseInstanceID). Additionally like in the manual entry of workflow do the following checks (order with each other defined) 
      /// if there is no active sitting (defined by sittingkey) of the current executing user for a instance of a workflow
      /// if for the instance of a workflow there is an assigned written data set from a instance of a model
      /// if the dataset is  written without a foreignkey (means that all instances are there and the foreignkey is set)</returns>
      /// <container>Alle Neuen Sachen aus Inbox holen</container>
      SharedPortalInboxItem[] GetAllInboxItems(string sittingKey, string login, string language);


      /// <summary>
      /// Fills the portal menus .
      /// </summary>
      /// <param name="sittingKey">The sitting key.</param>
      /// <param name="languageCode">The language code.</param>
      /// <returns></returns>
      /// <container>Vorbereitung für Portal Aufbau, im Publicworkflow</container>
      IEnumerable<PortalMenu> GetPortalMenus(Guid sittingKey, string languageCode);

      /// <summary>
      /// Gets the data source workflow items.
      /// </summary>
      /// <param name="sittingKey">The sitting key.</param>
      /// <param name="language">The language.</param>
      /// <param name="includeDatasourceItems">if set to <c>true</c> includes workflows with ExecutionType = SyncSearch,  AsyncSearch,  Synchronization.</param>
      /// <returns></returns>
      WorkflowTreeItem[] GetDataSourceWorkflowItems(Guid sittingKey,  string language, bool includeDatasourceItems);

      /// <summary>
      /// Runs the machine workflow.
      /// </summary>
      /// <param name="guid">The GUID.</param>
      /// <param name="request">The request.</param>
      /// <container>Workflowausfuehrung Machineworkflow</container>
      void RunMachineWorkflow(Guid guid, SharedPortalWorkflowExecution request);

      /// <summary>
      /// Gets all workflows assigned to the DataSource
      /// </summary>
      /// <param name="sittingKey">unique identifier of sitting</param>
      /// <param name="language">selected language</param>
      /// <returns>WorkflowItems</returns>
      WorkflowTreeItem[] GetDataSourceWorkflows(Guid sittingKey,string language);

      /// <summary>
      /// Gets the data source workflow config.
      /// </summary>
      /// <param name="sittingKey">unique identifier of sitting</param>
      /// <param name="workflowIdentifier">unique identifier of workflow (key | WorkflowId)</param>
      /// <returns></returns>
      SharedDataSourceWorkflowConfig GetDataSourceWorkflowConfig(Guid sittingKey, Guid workflowIdentifier);


      /// <summary>
      /// Creates the workflow.
      /// </summary>
      /// <param name="sittingKey">The sitting key.</param>
      /// <param name="workflowModel">The workflow model.</param>
      Guid CreateWorkflow(Guid sittingKey, SharedPortalWorkflow workflowModel);

      /// <summary>
      /// Get a list of workflows filtered on name, guid or langugae
      /// </summary>
      /// <param name="sittingKey"></param>
      /// <param name="parameters">An object holding various filter parameters</param>
      /// <returns>A list of workflows</returns>
      WorkflowTreeItem[] GetWorkflowItemsByParameter(Guid sittingKey, SharedPortalWorkflowRequest parameters);
    }
}

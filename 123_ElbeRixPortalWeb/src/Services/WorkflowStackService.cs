/*
 * Exposes workflow reads and actions for the current user: workflow tree items, inbox items,
 * portal menus, data-source workflows and their configs, running machine workflows, and creating
 * workflows. Each handler takes SittingKey, User and Language from BaseService and passes them to
 * the injected workflow service. SittingKey is a string, and wherever it is parsed with new Guid,
 * a value that is not a valid GUID throws FormatException before the service is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Services.Workflow;
using ElbeRix.Portal.Web.Helpers;
using ElbeRix.Portal.Web.Models;
using ElbeRix.Portal.Web.Models.Translations;
using ElbeRix.Portal.Web.Requests;
using NServiceKit.ServiceInterface;
using ElbeRix.Flow.Communication.DC.DataOverWorkflow;
using ElbeRix.Flow.Communication.DC.Portal;
using ElbeRix.Flow.Communication.DC.Portal.Flow;
using ElbeRix.Portal.Web.Requests.DatasourceWorkflow;
using ElbeRix.Portal.Web.Requests.WorkflowExecution;
using ElbeRix.Portal.DTO.Translation;
using ElbeRix.Portal.TranslationEngine;
using ElbeRix.Flow.Communication.DC.Portal.Models;

namespace ElbeRix.Portal.Web.Services
{
    using ElbeRix.Portal.Web.Requests.CreateWorkflow;

    public class WorkflowStackService : BaseService
    {
        /// <summary>
        /// The qualified name ties the field to the interface in Portal.Services.Workflow, whatever
        /// other imported namespaces contain.
        /// </summary>
        private readonly Portal.Services.Workflow.IWorkflowService workflowService;

        public WorkflowStackService(Portal.Services.Workflow.IWorkflowService workflowService, ICacheDataProvider cacheDataProvider)
            : base(cacheDataProvider)
        {
            if (workflowService == null)
                throw new ArgumentNullException("workflowService");

            this.workflowService = workflowService;
        }

        public List<WorkflowTreeItem> Get(MachineWorkflowItemsRequest workflowItemsRequest)
        {
            // ToList materializes the sequence so the service's results are fully read before the
            // response is written.
            return workflowService.GetMachineWorkflowItems(SittingKey, User, Language).ToList();
        }

        public List<WorkflowTreeItem> Get(WorkflowItemsRequest workflowItemsRequest)
        {
            return workflowService.GetWorkflowItems(SittingKey, User, Language).ToList();
        }

        public List<SharedPortalInboxItem> Get(InboxesRequest request)
        {
            // Inbox items are de-duplicated by Id, keeping the first occurrence. Example: items
            // with ids 1, 2, 1 become 1, 2, in the order they first appeared.
            return workflowService.GetAllInboxItems(SittingKey, User, Language).ToList().GroupBy(i => i.Id).Select(group => group.First()).ToList();
        }

        public List<PortalMenu> Get(PortalMenusRequest request)
        {
            // Unlike the tree and inbox calls, this one passes SittingKey as a Guid and sends no
            // user.
            return workflowService.GetPortalMenus(new Guid(SittingKey), Language).ToList();
        }

        public void Post(MachineWorkflowExecutionRequest machineWorkflowExecutionRequest)
        {
            // The execution is built inside the Work callback because it needs ExternalCredentials
            // from the session that Work supplies.
            Work(GetCurrentContext(), (IWebSession session) =>
            {
                var exec = new SharedPortalWorkflowExecution
                {
                    Login = User,
                    SittingKey = new Guid(SittingKey),
                    WorkflowIdentity = new Guid(machineWorkflowExecutionRequest.WorkflowIdentity),
                    Input = machineWorkflowExecutionRequest.OperationInputData,
                    TableData = machineWorkflowExecutionRequest.Data,
                    LanguageCode = Language,
                    ExternalCredentials = session.CurrentFlowSession.ExternalCredentials
                };

                // SittingKey is parsed a second time for the call argument, so it matches the
                // value stored on the execution.
                workflowService.RunMachineWorkflow(new Guid(SittingKey), exec);
            }, true);
        }

        public List<WorkflowTreeItem> Get(WorkflowDataSourceItemsRequest workflowDataSourceItemsRequest)
        {
            // IncludeDatasourceItems is passed through unchanged and decides what the service adds
            // to the tree.
            return workflowService.GetDataSourceWorkflowItems(new Guid(SittingKey), Language, workflowDataSourceItemsRequest.IncludeDatasourceItems).ToList();
        }

        public List<WorkflowTreeItem> Get(WorkflowDataSourceRequest workflowDataSourceRequest)
        {
            return workflowService.GetDataSourceWorkflows(new Guid(SittingKey), Language).ToList();
        }

        public SharedDataSourceWorkflowConfig Get(DatasourceWorkflowConfigRequest workflowConfigRequest)
        {
            // Both the sitting key and the workflow identity must parse as GUIDs, or new Guid
            // throws FormatException.
            return workflowService.GetDataSourceWorkflowConfig(new Guid(SittingKey),
                new Guid(workflowConfigRequest.WorkflowIdentity));
        }

        public Guid Post(CreateWorkflowRequest createWorkflowRequest)
        {
            // Six fields are copied from the request as they are, with no checks here, so any
            // validation is left to CreateWorkflow.
            var workflow = new SharedPortalWorkflow
            {
                WorkflowType = createWorkflowRequest.WorkflowType,
                WorkflowTemplate = createWorkflowRequest.WorkflowTemplate,
                Name = createWorkflowRequest.Name,
                InputTableName = createWorkflowRequest.InputTableName,
                InputVariables = createWorkflowRequest.InputVariables,
                OutputVariable = createWorkflowRequest.OutputVariable
            };

            // The Guid returned is whatever CreateWorkflow gives back for the new workflow.
            return workflowService.CreateWorkflow(new Guid(SittingKey), workflow);
        }
    }
}

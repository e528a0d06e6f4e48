/*
 * Passes workflow requests on to other components. Data source workflow configuration is looked up
 * through the data source service. Workflow creation and workflow tree queries are posted to the
 * flow server REST client. Each REST call builds its own header list from the caller's sitting key
 * and the SSO common secret in settings.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Implementations;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Models;
using Elberix.Flow.Client.Portal2.Server.Communication.DataOverWorkflow;
using Elberix.Flow.Client.Portal2.Server.Communication.Portal;
using Elberix.Flow.Client.Portal2.Services.Datasource;

namespace Elberix.Flow.Client.Portal2.Services.Workflows
{
    public class WorkflowService : IWorkflowService
    {
        /// <summary>
        /// Gets settings.
        /// </summary>
        private readonly ISettings settings;

        /// <summary>
        /// Gets datasource service.
        /// </summary>
        private readonly IDataSourceService dataSourceService;

        private readonly IFlowServerRestClient flowServerRestClient;

        public WorkflowService(ISettings settings, IDataSourceService dataSourceService,IFlowServerRestClient flowServerRestClient)
        {
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            // Unlike the other dependencies, a null data source service is accepted and leaves the
            // field unset; GetDataSourceWorkflowConfig relies on it.
            if (dataSourceService != null)
            {
                this.dataSourceService = dataSourceService;
            }
            
            this.flowServerRestClient = flowServerRestClient ?? throw new ArgumentNullException(nameof(flowServerRestClient));
        }

        public async Task<SharedDataSourceWorkflowConfig> GetDataSourceWorkflowConfig(Guid sittingKey, Guid workflowIdentifier)
        {
            return await this.dataSourceService.GetDataSourceWorkflowConfig(sittingKey, workflowIdentifier);
        }

        public async Task<Guid> CreateWorkflow(Guid sittingKey, SharedPortalWorkflow sharedPortalWorkflow)
        {
            // The sitting key travels as a string header alongside the secret token from settings.
            NcHeaderList ncHeaderList = NcHeaderList.New()
                .SittingKey(sittingKey.ToString())
                .SecretToken(settings.SsoCommonSecret);

            // Only the listed properties are copied into the posted object. SittingKey is taken
            // from the method argument, not from the incoming workflow, so a mismatched value set
            // by the caller is replaced.
            var item = new SharedPortalWorkflow
            {
                Name = sharedPortalWorkflow.Name,
                InputTableName = sharedPortalWorkflow.InputTableName,
                InputVariables = sharedPortalWorkflow.InputVariables,
                OutputVariable = sharedPortalWorkflow.OutputVariable,
                WorkflowTemplate = sharedPortalWorkflow.WorkflowTemplate,
                SittingKey = sittingKey,
                WorkflowType = sharedPortalWorkflow.WorkflowType
            };

            // The server's response is read as the Guid that this method returns.
            return await this.flowServerRestClient.ExecutePostAsync<Guid>
                ("PortalExecutionCreateServerObject",null,ncHeaderList, item);
        }

        public async Task<List<WorkflowTreeItem>> GetWorkflowItemsByParameter(Guid sittingKey, SharedPortalWorkflowRequest parameters)
        {
            NcHeaderList ncHeaderList = NcHeaderList.New()
                .SittingKey(sittingKey.ToString())
                .SecretToken(this.settings.SsoCommonSecret);

            // The request parameters are posted unchanged, and the response is read as a list of
            // workflow tree items.
            return await this.flowServerRestClient.ExecutePostAsync<List<WorkflowTreeItem>>
                ("PortalWorkflowGetWorkflowItemsByParameter",null, ncHeaderList, parameters);
        }
    }
}

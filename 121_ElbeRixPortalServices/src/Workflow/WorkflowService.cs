/*
 * Gives the portal access to workflows on the flow server. Over HTTP it lists workflow and inbox
 * items for a user, collects workflow names, creates a workflow and queries items by parameter.
 * Menu, data source and machine-run calls are passed on to the injected services. Each HTTP call
 * appends a path to CommonWebConfiguration.FlowServerAddress, adds the SITTING_KEY and
 * SECRET_TOKEN headers, and deserialises the body as FlowServerResponse<T>. That response goes to
 * responseValidator.Check, and its return value is the payload used. Per-user GET calls build
 * their query with UserLanguageQuery.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Misc;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Engine;
using ElbeRix.Flow.Communication.DC.Portal;
using ElbeRix.Flow.Communication.DC.Portal.Flow;
using ElbeRix.Flow.Communication.DC.QuerySettings;
using ElbeRix.Portal.Services.Access;
using ElbeRix.Portal.Services.ApiCall;
using ElbeRix.Portal.Services.DataSource;
using ElbeRix.Portal.Services.Execution;
using NServiceKit.Text;
using System.Linq;
using ElbeRix.Flow.Communication.DC.DataOverWorkflow;

namespace ElbeRix.Portal.Services.Workflow
{
    public class WorkflowService : IWorkflowService
    {
        private readonly IDataSourceService dataSourceService;
        private readonly IPortalExecutionService portalExecutionService;
        private readonly IFlowEnvironmentService flowEnvironmentService;
        private readonly IResponseValidator responseValidator;

        public WorkflowService(IDataSourceService dataSourceService,
            IPortalExecutionService portalExecutionService, IFlowEnvironmentService flowEnvironmentService, IResponseValidator responseValidator)
        {
            this.dataSourceService = dataSourceService ?? throw new ArgumentNullException(nameof(dataSourceService));
            this.portalExecutionService = portalExecutionService ?? throw new ArgumentNullException(nameof(portalExecutionService));
            this.flowEnvironmentService = flowEnvironmentService ?? throw new ArgumentNullException(nameof(flowEnvironmentService));
            this.responseValidator = responseValidator ?? throw new ArgumentNullException(nameof(responseValidator));
        }

        /// <summary>
        /// The USER_NAME and LANGUAGE_CODE query string shared by the per-user calls. Both values
        /// are escaped, so characters such as '&', '=' or '#' stay part of the value.
        /// </summary>
        private static string UserLanguageQuery(string login, string language)
        {
            // A null login or language becomes an empty value, so both parameters are always
            // present: (null, "en") gives ?USER_NAME=&LANGUAGE_CODE=en.
            return "?USER_NAME=" + Uri.EscapeDataString(login ?? string.Empty) + "&LANGUAGE_CODE=" + Uri.EscapeDataString(language ?? string.Empty);
        }

        /// <summary>
        /// GETs the machine workflow items for the given login and language, then copies the
        /// checked payload into an array.
        /// </summary>
        public WorkflowTreeItem[] GetMachineWorkflowItems(string sittingKey, string login, string language)
        {
            var result = (CommonWebConfiguration.FlowServerAddress + "PortalWorkflowGetMachineWorkflowItems" + UserLanguageQuery(login, language)).GetJsonFromUrl(webReq =>
            {
                // The sitting key travels as a header rather than in the query string, alongside
                // the configured common token.
                webReq.Headers.Add("SITTING_KEY", sittingKey);
                webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
            }).FromJson<FlowServerResponse<IEnumerable<WorkflowTreeItem>>>();

            return responseValidator.Check(result).ToArray();
        }

        /// <summary>
        /// Same request shape as the machine list, but sent to the all-workflow-items endpoint.
        /// </summary>
        public WorkflowTreeItem[] GetWorkflowItems(string sittingKey, string login, string language)
        {
            var result = (CommonWebConfiguration.FlowServerAddress + "PortalWorkflowGetAllWorkflowItems" + UserLanguageQuery(login, language)).GetJsonFromUrl(webReq =>
            {
                webReq.Headers.Add("SITTING_KEY", sittingKey);
                webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
            }).FromJson<FlowServerResponse<IEnumerable<WorkflowTreeItem>>>();

            return responseValidator.Check(result).ToArray();
        }

        /// <summary>
        /// Fetches the same tree as GetWorkflowItems and flattens it into a name-to-id map using
        /// the private recursive overload.
        /// </summary>
        public Dictionary<string, string> GetWorkflowNames(string sittingKey, string login, string language)
        {
            var workflowNames = new Dictionary<string, string>();
            var result = (CommonWebConfiguration.FlowServerAddress + "PortalWorkflowGetAllWorkflowItems" + UserLanguageQuery(login, language)).GetJsonFromUrl(webReq =>
            {
                webReq.Headers.Add("SITTING_KEY", sittingKey);
                webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
            }).FromJson<FlowServerResponse<IEnumerable<WorkflowTreeItem>>>();

            GetWorkflowNames(workflowNames, responseValidator.Check(result));

            return workflowNames;
        }

        /// <summary>
        /// Returns the inbox items for the given login and language as an array.
        /// </summary>
        public SharedPortalInboxItem[] GetAllInboxItems(string sittingKey, string login, string language)
        {
            var result = (CommonWebConfiguration.FlowServerAddress + "PortalWorkflowGetAllInboxItems" + UserLanguageQuery(login, language)).GetJsonFromUrl(webReq =>
            {
                webReq.Headers.Add("SITTING_KEY", sittingKey);
                webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
            }).FromJson<FlowServerResponse<IEnumerable<SharedPortalInboxItem>>>();

            return responseValidator.Check(result).ToArray();
        }

        /// <summary>
        /// This method and the data source methods below only forward to the injected services and
        /// make no flow server call here.
        /// </summary>
        public IEnumerable<PortalMenu> GetPortalMenus(Guid sittingKey, string languageCode)
        {
            return flowEnvironmentService.GetPortalMenus(sittingKey, languageCode);
        }

        public WorkflowTreeItem[] GetDataSourceWorkflowItems(Guid sittingKey, string language, bool includeDatasourceItems)
        {
            return dataSourceService.GetDataSourceWorkflowItems(sittingKey, language, includeDatasourceItems);
        }

        public WorkflowTreeItem[] GetDataSourceWorkflows(Guid sittingKey, string language)
        {
            return dataSourceService.GetDataSourceWorkflowList(sittingKey, language);
        }

        public SharedDataSourceWorkflowConfig GetDataSourceWorkflowConfig(Guid sittingKey, Guid workflowIdentifier)
        {
            return dataSourceService.GetDataSourceWorkflowConfig(sittingKey, workflowIdentifier);
        }

        /// <summary>
        /// Builds a fresh object from only the listed fields of workflowModel. SittingKey is taken
        /// from the argument rather than from the model, so the header and the body carry the same
        /// key.
        /// </summary>
        public Guid CreateWorkflow(Guid sittingKey, SharedPortalWorkflow workflowModel)
        {
            var pt = new SharedPortalWorkflow()
            {
                Name = workflowModel.Name,
                InputTableName = workflowModel.InputTableName,
                InputVariables = workflowModel.InputVariables,
                OutputVariable = workflowModel.OutputVariable,
                WorkflowTemplate = workflowModel.WorkflowTemplate,
                SittingKey = sittingKey,
                WorkflowType = workflowModel.WorkflowType
            };

            // POSTs the object and returns the Guid that the validator's check yields.
            var result = (CommonWebConfiguration.FlowServerAddress + "PortalExecutionCreateServerObject").PostJsonToUrl(pt, webReq =>
            {
                webReq.Headers.Add("SITTING_KEY", sittingKey.ToString());
                webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
            }).FromJson<FlowServerResponse<Guid>>();

            return responseValidator.Check(result);
        }

        /// <summary>
        /// Walks the tree depth first, adding each item's name before visiting its children. Empty
        /// names are skipped, and the first id seen for a name wins, so a later duplicate at any
        /// depth is ignored instead of making Add throw. For example, root "A" (id 1) with child
        /// "A" (id 2) maps A to 1.
        /// </summary>
        private static void GetWorkflowNames(IDictionary<string, string> toReturn, IEnumerable<WorkflowTreeItem> items)
        {
            foreach (var item in items)
            {
                if (!string.IsNullOrEmpty(item.Name) && !toReturn.ContainsKey(item.Name))
                {
                    toReturn.Add(item.Name, item.Id);
                }

                // A null or empty child list ends the recursion for that branch.
                if (item.Children != null && item.Children.Count > 0)
                {
                    GetWorkflowNames(toReturn, item.Children);
                }
            }
        }

        /// <summary>
        /// POSTs the parameter object as the request body and returns the checked items as an
        /// array.
        /// </summary>
        public WorkflowTreeItem[] GetWorkflowItemsByParameter(Guid sittingKey, SharedPortalWorkflowRequest parameters)
        {
            var result = (CommonWebConfiguration.FlowServerAddress + "PortalWorkflowGetWorkflowItemsByParameter").PostJsonToUrl(parameters, webReq =>
            {
                webReq.Headers.Add("SITTING_KEY", sittingKey.ToString());
                webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
            }).FromJson<FlowServerResponse<IEnumerable<WorkflowTreeItem>>>();

            return responseValidator.Check(result).ToArray();
        }

        /// <summary>
        /// Copies the execution fields into a new request and runs it through the portal execution
        /// service, using the SittingKey carried inside the execution object.
        /// </summary>
        public void RunMachineWorkflow(Guid guid, SharedPortalWorkflowExecution portalWorkflowExecution)
        {
            var executionRequest = new SharedPortalWorkflowExecution
            {
                Login = portalWorkflowExecution.Login,
                SittingKey = portalWorkflowExecution.SittingKey,
                WorkflowIdentity = portalWorkflowExecution.WorkflowIdentity,
                Input = portalWorkflowExecution.Input,
                LanguageCode = portalWorkflowExecution.LanguageCode,
                ExternalCredentials = portalWorkflowExecution.ExternalCredentials,
                TableData = portalWorkflowExecution.TableData,
                AccessToken = portalWorkflowExecution.AccessToken,
                Password = portalWorkflowExecution.Password
            };

            portalExecutionService.RunMachineWorkflow(executionRequest.SittingKey, executionRequest);
        }
    }
}

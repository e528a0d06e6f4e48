/*
 * Starts a workflow on a remote flow server from posted JSON. The body carries Token, WorkflowName
 * and a Data object. The short name is turned into the full name by the workflow service, and Data
 * becomes string parameters. A WorkflowRunner built from the configured server address and the
 * token then runs it.
 */
using System;
using System.Linq;
using System.Web.Configuration;
using ElbeRix.Flow.DistributedSystem.Core;
using Newtonsoft.Json.Linq;
using ElbeRix.Portal.PortletPlugin.Filters;
using System.Web.Http;
using Newtonsoft.Json;
using ElbeRix.Portal.Services.Workflow;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace ElbeRix.Portal.Web.Controllers.Api
{
    [PortalSessionActionFilter]
    public class WorkflowController : System.Web.Http.ApiController
    {
        private readonly IWorkflowService _workflowService;

        public WorkflowController(IWorkflowService workflowService)
        {
            if (workflowService == null)
            {
                throw new ArgumentNullException("workflowService");
            }

            _workflowService = workflowService;
        }

        public async Task Post(JObject jsonData)
        {
            // If Token or WorkflowName is absent, the JObject indexer yields null and ToString
            // throws.
            var token = jsonData["Token"].ToString();
            var workflowName = jsonData["WorkflowName"].ToString();
            workflowName = _workflowService.GetWorkflowFullName(workflowName);
            // The server address comes from the FlowServerAddress app setting.
            var workflowServerAddress = WebConfigurationManager.AppSettings["FlowServerAddress"];
            // Data is written back to JSON text and read again as a string dictionary, so each
            // value must convert to a string.
            var jsonDatasJson = JsonConvert.SerializeObject(jsonData["Data"]);
            var parameters = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonDatasJson);
            var runner = new WorkflowRunner(workflowServerAddress, token);
            // Null values become empty strings. The keys are copied to a list first, so the
            // dictionary is not changed while it is being enumerated.
            parameters.Where(x => x.Value == null).Select(x => x.Key).ToList().ForEach(x => parameters[x] = string.Empty);
            await runner.Run(workflowName, parameters);
        }
    }
}

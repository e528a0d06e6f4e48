/*
 * Runs the external workflows linked to a customer's configured HTTP call when a form is posted.
 * Post looks up the call definition for the posted customerNumber and merges query and form values
 * into one parameter dictionary. It then checks required parameters and loads the call's flow
 * execution records through the unit of work. Executions recorded as failed are retried first, and
 * then every execution for the call is run. The outcomes are written back through the same
 * repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Threading.Tasks;
using System.Web.Http;
using ElbeRix.Flow.DistributedSystem.Core;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.PortletPlugin.ExternalCall.DAL.Entities;
using ElbeRix.Portal.PortletPlugin.ExternalCall.DAL.Repositories;
using ElbeRix.Portal.PortletPlugin.Filters;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElbeRix.Portal.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.ExternalCall.Controllers
{
    [PortalSessionActionFilter]
    public class ExternalCallHttpController : BaseApiController
    {
        /// <summary>
        /// Supplies both the call definition repository and the flow execution repository that Post
        /// reads and updates.
        /// </summary>
        private readonly ExternalCallUnitOfWork _externalCallUnitOfWork;
        private readonly ILogger _logger;

        /// <summary>
        /// Null dependencies are rejected with ArgumentNullException, so Post uses both fields
        /// without checks.
        /// </summary>
        public ExternalCallHttpController(ExternalCallUnitOfWork externalCallUnitOfWork, ILogger logger)
        {
            if (externalCallUnitOfWork == null)
            {
                throw new ArgumentNullException("externalCallUnitOfWork");
            }

            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            _externalCallUnitOfWork = externalCallUnitOfWork;
            _logger = logger;
        }

        public async Task<HttpResponseMessage> Post(FormDataCollection form) {

            string customerNumber = form.Get("customerNumber");

            // A missing customerNumber still answers 200 OK, with only the reason phrase saying
            // that nothing ran.
            if (customerNumber == null)
            {
                return new HttpResponseMessage(HttpStatusCode.OK)
                {
                    ReasonPhrase = "customerNumber parameter not found. HttpCall is not executed."
                };
            }

            HttpCall httpCall = _externalCallUnitOfWork.Callrepository.GetExistingHttpCallForCustomer(customerNumber);

            if (httpCall == null)
            {
                return new HttpResponseMessage(HttpStatusCode.OK)
                {
                    ReasonPhrase = "No HttpCall definition exist for customerNumber: " + customerNumber
                };
            }

            // Only definitions of type Post are executed; any other type answers 500.
            if (httpCall.Type != HttpCallType.Post)
            {
                return new HttpResponseMessage(HttpStatusCode.InternalServerError)
                {
                    ReasonPhrase = string.Format("This api only supports posts. Id: {0}", httpCall.Id)
                };
            }

            IEnumerable<KeyValuePair<string, string>> parameterValues = Request.GetQueryNameValuePairs();

            // Every defined name starts as null so the required check below sees it. Two
            // definition parameters with the same name make ToDictionary throw ArgumentException.
            Dictionary<string, string> parameters = httpCall.ParameterCollection.ToDictionary(x => x.Name, x => (string) null);

            // Query keys with no value become empty strings, which can add names that the
            // definition lacks.
            foreach (string key in parameterValues.Where(x => x.Value == null).Select(x => x.Key))
            {
                parameters[key] = string.Empty;
            }

            // Form values are applied last and win. For a defined "a" with query "?a" and form
            // a=5, "a" goes null, then "", then "5". The customerNumber field lands in the
            // dictionary too.
            foreach (KeyValuePair<string,string> pair in form)
            {
                parameters[pair.Key] = pair.Value;
            }

            foreach (KeyValuePair<string, string> param in parameters)
            {
                string name = param.Key;
                string value = string.Empty;
                parameters.TryGetValue(name, out value);

                HttpCallParmeter p = httpCall.ParameterCollection.Find(x => x.Name == name);
                // Names with no matching definition entry are never validated.
                if (p == null) continue;
                if (string.IsNullOrWhiteSpace(value) && p.Required)
                {
                    return new HttpResponseMessage(HttpStatusCode.BadRequest)
                    {
                        ReasonPhrase = string.Format("Parameter '{0}' is required for this call.", name)
                    };
                }
            }

            List<HttpCallFlowExecution> httpCallFlowExecutionList = _externalCallUnitOfWork.HttpCallFlowExecutionRepository.GetByHttpCallId(httpCall.Id);

            // Snapshot of the executions whose Success was false when loaded, taken before any
            // flow runs.
            var failedHttpCallFlowExecutionList = (from httpCallFlowExecution in httpCallFlowExecutionList
                where !httpCallFlowExecution.Success
                select new {
                    httpCallFlowExecution.Id,
                    httpCallFlowExecution.Flow,
                    httpCallFlowExecution.Success
                }).ToList();

            WorkflowRunner workflowRunner = new WorkflowRunner();

            // Each failed flow is retried with the current parameters. A success is flagged and
            // saved; an exception is logged and the loop moves on.
            foreach (var failedFlow in failedHttpCallFlowExecutionList)
            {
                try
                {
                    await workflowRunner.StartFlow(failedFlow.Flow, parameters);

                    HttpCallFlowExecution httpCallFlowExecution = httpCallFlowExecutionList.Find(x => x.Id == failedFlow.Id);
                    httpCallFlowExecution.Success = true;
                    _externalCallUnitOfWork.HttpCallFlowExecutionRepository.Update(httpCallFlowExecution);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex);
                }
            }

            // Runs each execution for this call, including ones just retried, so a retried flow
            // can start twice in one request.
            foreach (HttpCallFlowExecution httpCallFlowExecution in httpCallFlowExecutionList.Where(x => x.HttpCall.Id == httpCall.Id))
            {
                bool success = false;
                try
                {
                    await workflowRunner.StartFlow(httpCallFlowExecution.Flow, parameters);
                    success = true;
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex);
                }

                if (!success)
                {
                    // The excluded ids are the earlier snapshot plus this execution. With snapshot
                    // [A] and B failing, the list becomes the executions still unsuccessful other
                    // than A and B. Only those are updated; B itself is not saved here.
                    var failedFlowsForDbStatus = (failedHttpCallFlowExecutionList.Select(x => x.Id)).Concat(new[] { httpCallFlowExecution.Id }).ToList();
                    failedHttpCallFlowExecutionList = (from htl in httpCallFlowExecutionList
                                                      where !htl.Success && failedFlowsForDbStatus.All(x => x != htl.Id)
                                                      select new
                                                      {
                                                          htl.Id,
                                                          htl.Flow,
                                                          htl.Success
                                                      }).ToList();
                    foreach (var failedFlow in failedHttpCallFlowExecutionList)
                    {
                        _externalCallUnitOfWork.HttpCallFlowExecutionRepository.Update(httpCallFlowExecutionList.Find(x => x.Id == failedFlow.Id));
                    }
                }
                else
                {
                    // A successful run saves the entity as it is; its Success field is not changed
                    // on this path.
                    _externalCallUnitOfWork.HttpCallFlowExecutionRepository.Update(httpCallFlowExecution);
                }
            }

            // Answers 200 whatever the flow outcomes were, because failures are only logged.
            return new HttpResponseMessage(HttpStatusCode.OK);
        }
    }
}

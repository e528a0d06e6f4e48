/*
 * Handles POST /excall. It turns the query string and form body into an HttpCall with child rows,
 * saves it, and then runs each workflow named by a flow parameter through the portal execution
 * service. Data is committed twice: first to get the call and flow ids, then, in a fresh
 * transaction, to set Success on flows whose run did not throw. The client is finally redirected
 * with a 301 to a success or an error message page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using NHibernate.Util;
using NServiceKit.Common.Web;
using NServiceKit.ServiceInterface;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Communication.DC.Portal;
using ElbeRix.Portal.PortletPlugin.ExternalCall.DAL.Entities;
using ElbeRix.Portal.PortletPlugin.ExternalCall.DAL.Repositories;
using ElbeRix.Portal.PortletPlugin.ExternalCall.Requests;
using ElbeRix.Portal.Services.Execution;

namespace ElbeRix.Portal.PortletPlugin.ExternalCall.Services
{
    public class ExternalCallHttpService : BaseService
    {
        private readonly ExternalCallUnitOfWork _externalCallUnitOfWork;
        private readonly IPortalExecutionService _portalService;

        public ExternalCallHttpService(ICacheDataProvider cacheDataProvider, ExternalCallUnitOfWork externalCallUnitOfWork, IPortalExecutionService portalService) : base(cacheDataProvider)
        {
            _externalCallUnitOfWork = externalCallUnitOfWork ?? throw new ArgumentNullException("externalCallUnitOfWork");
            _portalService = portalService ?? throw new ArgumentNullException("portalService");
        }

        public HttpResult Post(ExcallRequest form)
        {
            return Work(this.GetCurrentContext(), session => PostAction(session, form), true);
        }

        private HttpResult PostAction(IWebSession session, ExcallRequest form)
        {
            var call = new HttpCall();

            var queryParams = Request.QueryString;

            // The keys reference, flow and user fill the call itself, and continue skips the
            // QueryData row for them; any other key becomes a QueryData row, and null or empty
            // keys are dropped.
            foreach (var key in queryParams.AllKeys)
            {
                if (string.IsNullOrEmpty(key))
                {
                    continue;
                }

                switch (key)
                {
                    case "reference":
                        // For a repeated key Get joins the values with commas, e.g.
                        // reference=a&reference=b gives "a,b".
                        call.Reference = queryParams.Get(key);
                        continue;
                    case "flow":
                        // A value that is not a GUID throws here, before anything is saved;
                        // Success stays false until a run completes.
                        var flow = new HttpCallFlowExecution { WorkflowIdentity = new Guid(queryParams.Get(key)), HttpCall = call, Success = false };
                        call.FlowExecutions.Add(flow);
                        continue;
                    case "user":
                        call.UserId = queryParams.Get(key);
                        continue;
                }

                var callQueryData = new HttpCallQueryData { KeyString = key, Value = queryParams.Get(key), HttpCall = call };
                call.QueryData.Add(callQueryData);
            }

            // A call without a reference is not stored at all.
            if (string.IsNullOrEmpty(call.Reference))
            {
                return new HttpResult(HttpStatusCode.MovedPermanently) { Location = GetCurrentContext().Request.ApplicationPath + "/Message/Error" };
            }

            foreach (string key in Request.FormData.Keys)
            {
                var formData = new HttpCallFormData { KeyString = key, Value = Request.FormData[key], HttpCall = call };
                call.FormData.Add(formData);
            }

            // Children are saved through the cascade on the call; after Commit the Ids of the call
            // and its flows are used below.
            _externalCallUnitOfWork.HttpCallRepository.Add(call);
            _externalCallUnitOfWork.Commit();

            var httpCallId = call.Id;

            var runFlowStatuses = new Dictionary<string, string>();
            var failedFlowsForDbStatus = new List<int>();
            // Each flow is copied into an Id, WorkflowIdentity and Success record, and ToList
            // fixes the list before any workflow runs.
            foreach (var flow in call.FlowExecutions.Where(x => x.HttpCall.Id == httpCallId).Select(x => new { x.Id, x.WorkflowIdentity, x.Success }).ToList())
            {
                var parameters = new Dictionary<string, string> { { "reference", call.Reference } };
                // Any null input value becomes an empty string; reference is already known to be
                // non-empty here.
                parameters.Where(x => x.Value == null).Select(x => x.Key).ToList().ForEach(x => parameters[x] = string.Empty);

                try
                {
                    // Runs as the user given in the query string, in the request language, with
                    // the session's access token, or an empty string when there is none.
                    var executionParams = new SharedPortalWorkflowExecution
                    {
                        Login = call.UserId,
                        WorkflowIdentity = flow.WorkflowIdentity,
                        Input = parameters,
                        LanguageCode = Language,
                        AccessToken = session?.CurrentFlowSession?.OpenIdAuthenticationInfo?.AccessToken ?? ""
                    };

                    // Guid.Parse of SittingKey throws for a non-GUID key, and that failure is
                    // caught like a workflow failure.
                    _portalService.RunWorkflowWithTransientUser(Guid.Parse(SittingKey), executionParams);
                }
                catch (Exception ex)
                {
                    failedFlowsForDbStatus.Add(flow.Id);
                    // The message is kept by workflow GUID, but only whether any entry exists
                    // decides the redirect.
                    runFlowStatuses.Add(flow.WorkflowIdentity.ToString(), ex.Message);
                }
            }

            // Opens a new transaction if none is active after the first Commit, so the Success
            // changes below are written by the second Commit.
            _externalCallUnitOfWork.CreateAdditionalTransaction();
            var callToUpdateDbStatus = _externalCallUnitOfWork.HttpCallRepository.Get().SingleOrDefault(x => x.Id == httpCallId);
            if (callToUpdateDbStatus != null)
            {
                // Flows whose id is not in the failed list are marked successful; e.g. flows 7, 8,
                // 9 with 8 failing leave 7 and 9 true and 8 false.
                callToUpdateDbStatus.FlowExecutions
                    .Where(x => failedFlowsForDbStatus.All(y => y != x.Id))
                    .ForEach(x =>
                    {
                        x.Success = true;
                    });
            }

            _externalCallUnitOfWork.Commit();

            return !runFlowStatuses.Any() ? new HttpResult(HttpStatusCode.MovedPermanently) { Location = GetCurrentContext().Request.ApplicationPath + "/Message/Success" } :
                                           new HttpResult(HttpStatusCode.MovedPermanently) { Location = GetCurrentContext().Request.ApplicationPath + "/Message/Error" };
        }
    }
}

/*
 * Declares the monitoring contract over a token type chosen by the implementer. It covers paged
 * task queries, per-task details, reassignment and removal, and listings of monitored
 * applications, their column headers and their instances. Every member takes the TToken session
 * first and returns either a FlowServerResponse with a payload or a FlowServerVoidResponse.
 */
using System;
using System.Collections.Generic;
using Elberix.Flow.Communication.DC.ExtendedQuery;
using Elberix.Flow.Communication.DC.Monitoring;
using Elberix.Flow.Communication.DC.Portal.Models;

namespace Elberix.Flow.Communication.Interfaces
{
    public interface IMonitoringServer<TToken> : IFlowServerGateway
    {
        FlowServerResponse<SharedExtendedQueryResponse<SharedMonitoringTask>> GetPagedTasks(TToken session, SharedMonitoringTasksRequest tasksRequest);

        /// <summary>
        /// Takes the same handover identity and new user string as ReassignTask, so both calls can
        /// be given the same values.
        /// </summary>
        FlowServerResponse<bool?> IsUserAllowedForTask(TToken session, Guid handoverIdentity, string newPeggedUser);

        FlowServerVoidResponse ReassignTask(TToken session, Guid handoverIdentity, string newPeggedUser);

        FlowServerResponse<SharedMonitoringTaskDetails> GetTaskDetails(TToken session, string languageCode, Guid handoverIdentity);

        FlowServerVoidResponse RemoveTask(TToken session, Guid handoverIdentity, Guid processId);

        FlowServerResponse<IEnumerable<SharedMonitoringApplication>> GetMonitoringApplications(TToken session, string languageCode);

        /// <summary>
        /// Takes the same request type as GetMonitoringApplicationInstances, so one request object
        /// can serve both calls.
        /// </summary>
        FlowServerResponse<List<HeaderViewModel>> GetMonitoringApplicationsColumnHeaders(TToken session, SharedMonitoredApplicationInstancesRequest request);

        FlowServerResponse<Dictionary<string, string>> GetLoginsForReassigning(TToken session);

        FlowServerResponse<SharedExtendedQueryResponse<SharedMonitoringApplicationInstance>> GetMonitoringApplicationInstances(TToken session, SharedMonitoredApplicationInstancesRequest request);
    }
}

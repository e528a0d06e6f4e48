/*
 * Declares task and application-instance monitoring operations for a flow server gateway, all
 * asynchronous and all taking a contravariant TToken first. Tasks are addressed by a handover
 * identity Guid. A caller can check IsUserAllowedForTask with the same handover identity and login
 * it then passes to ReassignTask, and RemoveTask also needs the process id. Only GetPagedTasks and
 * GetMonitoringApplicationInstances return a paged SharedExtendedQueryResponse.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Communication.Interfaces
{
    public interface IMonitoringServer<in TToken> : IFlowServerGateway
    {
        // With paging (BPM level)
        Task<FlowServerResponse<SharedExtendedQueryResponse<SharedMonitoringTask>>> GetPagedTasks(TToken session, SharedMonitoringTasksRequest tasksRequest);

        // Without paging (RT level)
        Task<FlowServerResponse<IEnumerable<SharedMonitoringTask>>> GetTasksWithPublicPropertyFilter(TToken session, SharedMonitoringTasksRequest tasksRequest);
        /// <summary>
        /// The bool? payload allows null as well as true and false, so callers must treat null as
        /// its own outcome.
        /// </summary>
        Task<FlowServerResponse<bool?>> IsUserAllowedForTask(TToken session, Guid handoverIdentity, string newPeggedUser);
        Task<FlowServerVoidResponse> ReassignTask(TToken session, Guid handoverIdentity, string newPeggedUser);
        Task<FlowServerResponse<SharedMonitoringTaskDetails>> GetTaskDetails(TToken session, string languageCode, Guid handoverIdentity);
        Task<FlowServerVoidResponse> RemoveTask(TToken session, Guid handoverIdentity, Guid processId);
        Task<FlowServerResponse<IEnumerable<SharedMonitoringApplication>>> GetMonitoringApplications(TToken session, string languageCode);
        Task<FlowServerResponse<List<HeaderViewModel>>> GetMonitoringApplicationsColumnHeaders(TToken session, SharedMonitoredApplicationInstancesRequest request);
        /// <summary>
        /// Logins come back as a string-to-string map rather than a list, so callers must decide
        /// whether to read keys or values.
        /// </summary>
        Task<FlowServerResponse<Dictionary<string, string>>> GetLoginsForReassigning(TToken session);

        // DO NOT USE - When public properties are used in the filters and sorts the results are subject to performance issues if the result set is large.
        Task<FlowServerResponse<SharedExtendedQueryResponse<SharedMonitoringApplicationInstance>>> GetMonitoringApplicationInstances(TToken session, SharedMonitoredApplicationInstancesRequest request);
        /// <summary>
        /// Concurrent sessions come back as a plain List, with no request object for paging or
        /// filtering.
        /// </summary>
        Task<FlowServerResponse<List<SharedConcurrentSession>>> GetConcurrentSessions(TToken session);
    }
}

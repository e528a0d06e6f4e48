/*
 * Client proxy for IMonitoringServer<Guid> covering tasks, monitored applications and concurrent
 * sessions. Each method assembles a string dictionary starting with the sitting key and adds task
 * ids, user names or a language code where the call needs them. It passes that dictionary, with a
 * fixed operation name, to an inherited helper. Lookups use the generic Get, and the two calls
 * answered with FlowServerVoidResponse use the non-generic Get. PostSerialized is used when a
 * request object carries query data. Results are returned as the helper's task without further
 * handling.
 */
namespace ElbeRix.Flow.Client.Admin.Remote
{
    using ElbeRix.Flow.Client.Remote;
    using ElbeRix.Flow.Communication;
    using ElbeRix.Flow.Communication.DC;
    using ElbeRix.Flow.Communication.DC.Administration;
    using ElbeRix.Flow.Communication.DC.ExtendedQuery;
    using ElbeRix.Flow.Communication.DC.Monitoring;
    using ElbeRix.Flow.Communication.DC.Portal.Models;
    using ElbeRix.Flow.Communication.Interfaces;
    using ElbeRix.Framework;
    using ElbeRix.Framework.Diagnostic;
    using ElbeRix.Framework.Serialization;
    using ElbeRix.Framework.Util;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public class RemoteMonitoringServer : RemoteBase, IMonitoringServer<Guid>
    {
        public RemoteMonitoringServer(IRemoteChannel remoteChannel, ISerializer serializer) :
            base(remoteChannel, serializer, new NullDiagnosticConfiguration())
        {
        }

        public Task<FlowServerResponse<SharedMonitoringTaskDetails>> GetTaskDetails(
            Guid sittingKey,
            string languageCode,
            Guid handoverIdentity)
        {
            // Example: GetTaskDetails(s, "en", h) sends three entries: SITTING_KEY and
            // EXECUTION_ID as short Guids, and LANGUAGE_CODE = "en" unchanged. The handover
            // identity is always sent under the EXECUTION_ID key.
            var parameters = new Dictionary<string, string>()
                                 {
                                     { "SITTING_KEY", sittingKey.ToShortGuid() },
                                     { "LANGUAGE_CODE", languageCode },
                                     { "EXECUTION_ID", handoverIdentity.ToShortGuid() }
                                 };
            return Get<SharedMonitoringTaskDetails>("MonitoringGetTaskDetails", parameters);
        }

        public Task<FlowServerResponse<SharedExtendedQueryResponse<SharedMonitoringTask>>> GetPagedTasks(
            Guid sittingKey,
            SharedMonitoringTasksRequest tasksRequest)
        {
            // The query settings travel inside tasksRequest as the body object, and the dictionary
            // holds only the sitting key.
            var parameters = new Dictionary<string, string>()
                                 {
                                     { "SITTING_KEY", sittingKey.ToShortGuid() }
                                 };
            return PostSerialized<SharedExtendedQueryResponse<SharedMonitoringTask>>("MonitoringGetPagedTasks", parameters, tasksRequest);
        }

        public Task<FlowServerResponse<IEnumerable<SharedMonitoringTask>>> GetTasksWithPublicPropertyFilter(Guid sittingKey, SharedMonitoringTasksRequest tasksRequest)
        {
            var parameters = new Dictionary<string, string>()
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() }
            };

            // Shares its request type with GetPagedTasks, but it targets a different operation and
            // yields a plain sequence rather than a SharedExtendedQueryResponse wrapper.
            return PostSerialized<IEnumerable<SharedMonitoringTask>>("MonitoringGetTasksFilteredByPublicProps", parameters, tasksRequest);
        }

        public Task<FlowServerResponse<bool?>> IsUserAllowedForTask(
            Guid sittingKey,
            Guid handoverIdentity,
            string newPeggedUser)
        {
            // These entries match ReassignTask exactly, so a caller can check a user with the same
            // inputs before reassigning. The new user name is sent unconverted under USER_NAME.
            var parameters = new Dictionary<string, string>()
                                 {
                                     { "SITTING_KEY", sittingKey.ToShortGuid() },
                                     { "EXECUTION_ID", handoverIdentity.ToShortGuid() },
                                     { "USER_NAME", newPeggedUser }
                                 };
            return Get<bool?>("MonitoringIsUserAllowedForTask", parameters);
        }

        public Task<FlowServerVoidResponse> ReassignTask(
            Guid sittingKey,
            Guid handoverIdentity,
            string newPeggedUser)
        {
            var parameters = new Dictionary<string, string>()
                                 {
                                     { "SITTING_KEY", sittingKey.ToShortGuid() },
                                     { "EXECUTION_ID", handoverIdentity.ToShortGuid() },
                                     { "USER_NAME", newPeggedUser }
                                 };
            // The non-generic Get returns FlowServerVoidResponse, so this call carries no result
            // value beyond the response itself.
            return Get("MonitoringReassignTask", parameters);
        }

        public Task<FlowServerVoidResponse> RemoveTask(Guid sittingKey, Guid handoverIdentity, Guid processId)
        {
            // The process id is a third Guid, sent as PROCESS_ID beside EXECUTION_ID. Because a
            // collection initializer calls Add, reusing a key in any of these dictionaries would
            // throw ArgumentException when the call runs.
            var parameters = new Dictionary<string, string>()
                                 {
                                     { "SITTING_KEY", sittingKey.ToShortGuid() },
                                     { "EXECUTION_ID", handoverIdentity.ToShortGuid() },
                                     { "PROCESS_ID", processId.ToShortGuid() },
                                 };
            return Get("MonitoringRemoveTask", parameters);
        }

        public Task<FlowServerResponse<IEnumerable<SharedMonitoringApplication>>> GetMonitoringApplications(Guid sittingKey, string languageCode)
        {
            var parameters = new Dictionary<string, string>
                                 {
                                     { "SITTING_KEY", sittingKey.ToShortGuid() },
                                     { "LANGUAGE_CODE", languageCode }
                                 };
            return Get<IEnumerable<SharedMonitoringApplication>>("MonitoringGetMonitoringApplications", parameters);
        }

        public Task<FlowServerResponse<SharedExtendedQueryResponse<SharedMonitoringApplicationInstance>>> GetMonitoringApplicationInstances(Guid sittingKey, SharedMonitoredApplicationInstancesRequest request)
        {
            var parameters = new Dictionary<string, string>
                                 {
                                     { "SITTING_KEY", sittingKey.ToShortGuid() }
                                 };
            return PostSerialized<SharedExtendedQueryResponse<SharedMonitoringApplicationInstance>>("MonitoringGetMonitoringApplicationInstances", parameters, request);
        }

        public Task<FlowServerResponse<List<HeaderViewModel>>> GetMonitoringApplicationsColumnHeaders(Guid session, SharedMonitoredApplicationInstancesRequest request)
        {
            var parameters = new Dictionary<string, string>
                                 {
                                     { "SITTING_KEY", session.ToShortGuid() }
                                 };
            // This operation name uses the PortalMonitoring prefix rather than Monitoring. It
            // posts the same request type as GetMonitoringApplicationInstances to get column
            // headers.
            return PostSerialized<List<HeaderViewModel>>("PortalMonitoringGetApplicationInstanceHeader", parameters, request);
        }

        public Task<FlowServerResponse<Dictionary<string, string>>> GetLoginsForReassigning(Guid session)
        {
            var parameters = new Dictionary<string, string>
                                 {
                                     { "SITTING_KEY", session.ToShortGuid() }
                                 };
            return Get<Dictionary<string, string>>("PortalMonitoringGetLoginsForReassigning", parameters);
        }

        public Task<FlowServerResponse<List<SharedConcurrentSession>>> GetConcurrentSessions(Guid session)
        {
            // The parameter named session fills the SITTING_KEY entry, as sittingKey does in the
            // other methods.
            var parameters = new Dictionary<string, string> { { "SITTING_KEY", session.ToShortGuid() } };

            return Get<List<SharedConcurrentSession>>("MonitoringGetConcurrentSessions", parameters);
        }
    }
}

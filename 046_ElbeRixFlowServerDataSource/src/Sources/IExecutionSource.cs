/*
 * Declares access to execution and handover records. It covers listings by user, roles, group key
 * or process, mostly with a withArchive switch. It also covers paged monitoring queries,
 * serialized executions addressed by string, and received executions keyed by Guid.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Sources
{
    public interface IExecutionSource
    {
        IReadOnlyCollection<ServerExecutionInfo> GetExecutions(bool withArchive);
        IReadOnlyCollection<ServerExecutionInfo> GetExecutionsFromIds(List<Guid> executionsIds);

        /// <summary>
        /// The language count is passed alongside the monitoring request.
        /// </summary>
        SharedExtendedQueryResponse<SharedMonitoringTask> GetPagedExecutions(SharedMonitoringTasksRequest tasksRequest, int languagesCount);

        /// <summary>
        /// Each result pairs a monitoring task with a string.
        /// </summary>
        IEnumerable<Tuple<SharedMonitoringTask, string>> GetFilteredByPublicProperties(Dictionary<string, string> propertyFilter, string languageCode);

        /// <summary>
        /// Handover records are looked up, inserted, given roles, updated and deleted by their
        /// handover Guid.
        /// </summary>
        ServerExecutionInfo GetHandoverExecutionOrNull(Guid handoverIdentity);

        IReadOnlyCollection<ServerExecutionInfo> GetAvailableByPeggedUser(string login, bool withArchive);

        IReadOnlyCollection<ServerExecutionInfo> GetOngoingByReservingUser(string login, bool withArchive);

        IReadOnlyCollection<ServerExecutionInfo> GetAvailableByRoles(IEnumerable<string> roles, bool withArchive);

        IReadOnlyCollection<ServerExecutionInfo> GetByGroupKey(Guid key, bool withArchive);

        IReadOnlyCollection<ServerExecutionInfo> GetByProcessIdentity(Guid processIdentity);

        void InsertHandover(ServerExecutionInfo handoverExecution);

        void InsertHandoverRoles(Guid handoverIdentity, IEnumerable<string> roles);

        IReadOnlyCollection<ServerHandoverRole> GetHandoverRoles(Guid handoverIdentity, bool withArchive);

        void UpdateHandover(ServerExecutionInfo handoverExecution);

        void DeleteHandover(Guid handoverIdentity);

        /// <summary>
        /// Saving and reading serialized executions are asynchronous, while deletion is synchronous
        /// and takes a file name.
        /// </summary>
        ValueTask<string> SaveSerializedExecution(string serializedExecution);

        ValueTask<string> GetSerializedExecution(string fileName);

        void DeleteSerializedExecution(string fileName);

        ServerReceivedExecution GetReceivedExecutionOrNull(Guid executionIdentity);

        void InsertReceivedExecution(ServerReceivedExecution serverReceivedExecution);

        void UpdateReceivedExecution(ServerReceivedExecution serverReceivedExecution);
    }
}

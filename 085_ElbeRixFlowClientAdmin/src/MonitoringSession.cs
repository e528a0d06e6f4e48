/*
 * Forwards admin monitoring requests from the client to a remote monitoring server and returns
 * their results as tasks. The constructor builds one remote server proxy from the session's flow
 * client channel and serializer, and wraps it in an exception handler bus that every method then
 * reuses. Each public method follows the same path: a root time measurement wraps a bus call, and
 * the bus hands the server proxy to a lambda. That lambda passes the session's sitting key first,
 * followed by the method's own arguments. No state is held besides the session, proxy and bus, so
 * the calls need no particular order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Client.Admin.Remote;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Client.Admin
{
    /// <summary>
    /// Button clicks => Controller => Server
    /// </summary>
    public class MonitoringSession
    {
        private IFlowSession Session { get; }

        
        /// <summary>
        /// Created once per instance and reached only through the bus below, never called directly.
        /// </summary>
        private RemoteMonitoringServer Server { get; }
        private ExceptionHandlerBus<IMonitoringServer<Guid>> ServerBus { get; }

        public MonitoringSession(IFlowSession session, ExceptionHandlerServerBusState exceptionHandlerServerServerBusState)
        {
            Session = session;
            Server = new RemoteMonitoringServer(Session.FlowClient.CreateRemoteChannel(), Session.FlowClient.Serializer);
            ServerBus = new ExceptionHandlerBus<IMonitoringServer<Guid>>(
                Server, 
                session.Translations, 
                exceptionHandlerServerServerBusState);
        }

        /// <summary>
        /// The sitting key is read from the session at the moment of each call, not at
        /// construction, so every request uses whatever key the session holds then.
        /// </summary>
        public Task<SharedExtendedQueryResponse<SharedMonitoringTask>> GetPagedTasks(SharedMonitoringTasksRequest tasksRequest) => 
            RootTimeMeasurement.MeasureAsync(t =>
                ServerBus.TryCallAsync((server, meas) =>
                    server.GetPagedTasks(Session.SittingKey, tasksRequest), t));

        public Task<IEnumerable<SharedMonitoringTask>> GetTasksFilteredByPublicProperties(SharedMonitoringTasksRequest tasksRequest) =>
            RootTimeMeasurement.MeasureAsync(t =>
                ServerBus.TryCallAsync((server, meas) =>
                    server.GetTasksWithPublicPropertyFilter(Session.SittingKey, tasksRequest), t));

        public async Task<bool> IsUserAllowedForTask(Guid handoverIdentity, string newPeggedUser)
        {
            var i = await RootTimeMeasurement.MeasureAsync(t =>
                ServerBus.TryCallAsync((server, meas) =>
                    server.IsUserAllowedForTask(Session.SittingKey, handoverIdentity, newPeggedUser), t));

            // The bus result is nullable here, and a result without a value counts as not allowed,
            // so the method answers true only for an explicit true.
            return i.HasValue && i.Value;
        }

        /// <summary>
        /// ReassignTask and RemoveTask await the server inside an async lambda and return a plain
        /// Task, so callers learn of completion but get no value.
        /// </summary>
        public Task ReassignTask(Guid handoverIdentity, string newPeggedUser) => RootTimeMeasurement.MeasureAsync(
            t => ServerBus.TryCallAsync(async (server, meas) => await server.ReassignTask(Session.SittingKey, handoverIdentity, newPeggedUser), t));

        public Task RemoveTask(Guid handoverIdentity, Guid processId) => RootTimeMeasurement.MeasureAsync(
            t => ServerBus.TryCallAsync(async (server, meas) => await server.RemoveTask(Session.SittingKey, handoverIdentity, processId), t));

        /// <summary>
        /// The server method takes the language code before the handover identity, the reverse of
        /// this method's parameter order.
        /// </summary>
        public Task<SharedMonitoringTaskDetails> GetTaskDetails(Guid handoverIdentity, string languageCode) => RootTimeMeasurement.MeasureAsync(
            t => ServerBus.TryCallAsync((server, meas) => server.GetTaskDetails(Session.SittingKey, languageCode, handoverIdentity), t));

        public Task<IEnumerable<SharedMonitoringApplication>> GetMonitoringApplications(string languageCode) =>
            RootTimeMeasurement.MeasureAsync(t =>
                ServerBus.TryCallAsync((server, meas) =>
                    server.GetMonitoringApplications(Session.SittingKey, languageCode), t));

        public Task<SharedExtendedQueryResponse<SharedMonitoringApplicationInstance>> GetMonitoringApplicationInstances(SharedMonitoredApplicationInstancesRequest request) =>
            RootTimeMeasurement.MeasureAsync(t => ServerBus.TryCallAsync((server, meas) => server.GetMonitoringApplicationInstances(Session.SittingKey, request), t));

        public Task<List<SharedConcurrentSession>> GetConcurrentSessions() => RootTimeMeasurement.MeasureAsync(t =>
            ServerBus.TryCallAsync((server, meas) => 
                server.GetConcurrentSessions(Session.SittingKey), t));
    }
}

/*
 * Wraps a remote workflow subscription server in an exception-handling bus and keeps a per-object
 * cache of the distributed versions it reports. Each server call is timed through
 * RootTimeMeasurement, routed through serverBus, and passes Guid.Empty as its first argument.
 * GetDistributedVersionAndCacheObjects fills the cache, while TryGetLatestSharedVersion and
 * TryGetDistributedVersion only read it, so they find nothing for an object until that method has
 * run for it. BypassServer swaps the server and bus but leaves the cache as it is.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Admin.Remote;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Admin
{
    public class WorkflowSubscriptionSession : IWorkflowSubscriptionSession
    {
        private IWorkflowSubscriptionServer<Guid> workflowSubscriptionServer;
        private ExceptionHandlerBus<IWorkflowSubscriptionServer<Guid>> serverBus;
        /// <summary>
        /// The outer key is the object identifier and the inner key is the VersionIdentifier; this
        /// class only adds or overwrites entries and never removes them.
        /// </summary>
        private IDictionary<Guid, IDictionary<Guid, SharedDistributedVersion>> _cached = new Dictionary<Guid, IDictionary<Guid, SharedDistributedVersion>>();

        public WorkflowSubscriptionSession(IRemoteChannel remoteChannel, IFlowSession currentSession, ExceptionHandlerServerBusState exceptionHandlerServerServerBusState)
        {
            workflowSubscriptionServer = new RemoteWorkflowSubscriptionServer(remoteChannel, currentSession.FlowClient.Serializer);
            // Every call goes through the bus, not the raw server, and BypassServer replaces both
            // fields together so they stay matched.
            serverBus = new ExceptionHandlerBus<IWorkflowSubscriptionServer<Guid>>(workflowSubscriptionServer, currentSession.Translations, exceptionHandlerServerServerBusState);
        }

        public Task<IEnumerable<SharedDistributedVersion>> GetDistributedVersions(Guid objectIdentifier, bool silent)
        {
            return RootTimeMeasurement.MeasureAsync<IEnumerable<SharedDistributedVersion>>(async measurement =>
            {
                // Because this uses CallAsync, the silent argument has no effect here, unlike in
                // TryGetDistributedVersions.
                var sharedDistributedVersion = await serverBus.CallAsync((s, measure) => s.GetDistributionUpdates(Guid.Empty, objectIdentifier), measurement);
                return sharedDistributedVersion ?? Enumerable.Empty<SharedDistributedVersion>();
            });
        }

        public Task<IEnumerable<SharedDistributedVersion>> TryGetDistributedVersions(Guid objectIdentifier, bool silent)
        {
            return RootTimeMeasurement.MeasureAsync<IEnumerable<SharedDistributedVersion>>(async measurement =>
            {
                // Passes silent on to TryCallAsync, and the next line turns a null result into an
                // empty sequence.
                var sharedDistributedVersion = await serverBus.TryCallAsync((s, measure) => s.GetDistributionUpdates(Guid.Empty, objectIdentifier), measurement, silent);
                return sharedDistributedVersion ?? Enumerable.Empty<SharedDistributedVersion>();
            });
        }

        public async Task GetDistributedVersionAndCacheObjects(Guid identifier, bool silent)
        {
            var retVal = await TryGetDistributedVersions(identifier, silent);
            // The inner dictionary is created even when the fetch returns nothing, so the object
            // then counts as cached with zero versions.
            var versions = _cached.GetOrAdd(identifier, () => new Dictionary<Guid, SharedDistributedVersion>());

            foreach (var item in retVal)
            {
                // Indexer assignment lets a repeated VersionIdentifier replace the earlier entry
                // instead of throwing.
                versions[item.VersionIdentifier] = item;
            }
        }

        public int TryGetLatestSharedVersion(Guid identifier)
        {
            // For cached versions with OriginVersionNumber 3 and 5, this returns 5. An uncached
            // object or an empty inner dictionary gives 0, and the Count check keeps Max from
            // running on an empty sequence.
            return _cached.TryGetValue(identifier, out var values) && values.Count > 0 ? values.Values.Max(x => x.OriginVersionNumber) : 0;
        }

        public SharedDistributedVersion TryGetDistributedVersion(Guid identifier, Guid version)
        {
            if (!_cached.TryGetValue(identifier, out var values)) return null;
            return values.TryGetValue(version, out var sharedDistributedVersion) ? sharedDistributedVersion : null;
        }

        public Task<bool?> CheckFlowVersionCompatibility(Guid objectIdentifier, NcAssemblyVersion version)
        {
            // Copies the four version parts one by one into the shared type the server call takes.
            var shared = new SharedAssemblyVersion() { Major = version.Major, Minor = version.Minor, Build = version.Build, Revision = version.Revision };

            return RootTimeMeasurement.MeasureAsync<bool?>(measurement => serverBus.TryCallAsync((s, measure) => s.CheckFlowVersionCompatibility(Guid.Empty, shared), measurement, false));
        }

        public Task<bool?> GetDistributionUpdate(Guid versionIdentifier, Func<Stream, Task> contentCallback)
        {
            // contentCallback is handed to the server call as is.
            return RootTimeMeasurement.MeasureAsync<bool?>(measurement => serverBus.TryCallAsync((s, measure) => s.GetDistributionUpdate(Guid.Empty, versionIdentifier, contentCallback), measurement, false));
        }

        internal void BypassServer(IWorkflowSubscriptionServer<Guid> bypassServer, FlowSession flowSession, ExceptionHandlerServerBusState serverBusState)
        {
            workflowSubscriptionServer = bypassServer;
            serverBus = new ExceptionHandlerBus<IWorkflowSubscriptionServer<Guid>>(workflowSubscriptionServer, flowSession.Translations, serverBusState);
        }
    }
}

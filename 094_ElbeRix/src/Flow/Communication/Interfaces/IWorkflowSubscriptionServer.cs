/*
 * Subscriber-side counterpart of the admin server, keyed by a subscriber identity of type
 * TSubscriberId. It checks whether the subscriber's flow version is compatible, lists the
 * distributed versions of a server object, and fetches one version.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Communication;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using System.IO;

namespace ElbeRix.Flow.Communication.Interfaces
{
    public interface IWorkflowSubscriptionServer<TSubscriberId> : IFlowServerGateway
    {
		FlowServerResponse<bool?> CheckFlowVersionCompatibility(TSubscriberId subscriberIdentity, NcAssemblyVersion subscriberFlowVersion, TimeMeasurement timeMeasurement);
        FlowServerResponse<IEnumerable<SharedDistributedVersion>> GetDistributionUpdates(TSubscriberId subscriberIdentity, Guid serverObjectId, TimeMeasurement timeMeasurement);
        /// <summary>
        /// Like DistributeVersionData on the admin server, it hands a Stream to the caller's
        /// callback instead of returning bytes.
        /// </summary>
        FlowServerResponse<bool?> GetDistributionUpdate(TSubscriberId subscriberIdentity, Guid versionId, Action<Stream> streamIoOperation, TimeMeasurement timeMeasurement);
    }
}

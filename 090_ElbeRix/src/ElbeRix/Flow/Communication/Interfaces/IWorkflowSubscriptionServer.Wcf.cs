/*
 * Declares the subscriber side of version distribution, generic over a subscriber id type instead
 * of a session token. It offers an assembly-version compatibility check, a list of distributed
 * versions per server object, and a fetch of one version through a stream callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Elberix.Flow.Communication.DC;
using Elberix.Flow.Communication.DC.WorkflowSubscription;

namespace Elberix.Flow.Communication.Interfaces
{
    public interface IWorkflowSubscriptionServer<TSubscriberId> : IFlowServerGateway
    {
        FlowServerResponse<bool?> CheckFlowVersionCompatibility(TSubscriberId subscriberIdentity, SharedAssemblyVersion subscriberFlowVersion);

        FlowServerResponse<IEnumerable<SharedDistributedVersion>> GetDistributionUpdates(TSubscriberId subscriberIdentity, Guid serverObjectId);

        FlowServerResponse<bool?> GetDistributionUpdate(TSubscriberId subscriberIdentity, Guid versionId, Action<Stream> streamIoOperation);
    }
}

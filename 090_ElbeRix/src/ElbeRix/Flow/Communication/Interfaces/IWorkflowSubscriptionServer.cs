/*
 * Declares the subscriber-side flow server calls: a version compatibility check, a list of
 * distributed versions per server object and a single version handled through a stream delegate.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Communication.Interfaces {
	public interface IWorkflowSubscriptionServer<TSubscriberId> : IFlowServerGateway {

		Task<FlowServerResponse<bool?>> CheckFlowVersionCompatibility(TSubscriberId subscriberIdentity, SharedAssemblyVersion subscriberFlowVersion);

		Task<FlowServerResponse<IEnumerable<SharedDistributedVersion>>> GetDistributionUpdates(TSubscriberId subscriberIdentity, Guid serverObjectId);

		/// <summary>
		/// Here the stream delegate and the call both return Task, unlike the admin
		/// DistributeVersionData, which uses ValueTask.
		/// </summary>
		Task<FlowServerResponse<bool?>> GetDistributionUpdate(TSubscriberId subscriberIdentity, Guid versionId, Func<Stream, Task> streamIoOperation);
	}
}

/*
 * Client-side calls of the workflow subscription server over a remote channel. Each method sends
 * the subscriber id, plus an object or version id where needed, as short-guid request headers to a
 * named endpoint. The compatibility check posts the serialized version, the update list is a plain
 * GET, and a single update streams its body to a caller-supplied callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Admin.Remote
{
    public class RemoteWorkflowSubscriptionServer : RemoteBase, IWorkflowSubscriptionServer<Guid>
    {
        public RemoteWorkflowSubscriptionServer(IRemoteChannel remoteChannel, ISerializer serializer)
            : base(remoteChannel, serializer, new NullDiagnosticConfiguration())
        {
        }

        public Task<FlowServerResponse<bool?>> CheckFlowVersionCompatibility(Guid subscriberIdentity, Communication.DC.SharedAssemblyVersion subscriberFlowVersion)
        {
            var requestHeaders = new Dictionary<string, string>
            {
                { "SUBSCRIBER_ID", subscriberIdentity.ToShortGuid() }
            };
            return this.PostSerialized<bool?>("WorkflowSubscriptionCheckFlowVersionCompatibility", requestHeaders, subscriberFlowVersion);
        }

        public Task<FlowServerResponse<IEnumerable<SharedDistributedVersion>>> GetDistributionUpdates(Guid subscriberIdentity, Guid serverObjectId)
        {
            var requestHeaders = new Dictionary<string, string>
            {
                { "SUBSCRIBER_ID", subscriberIdentity.ToShortGuid() },
                { "ADMIN_SERVER_OBJECT_ID", serverObjectId.ToShortGuid() }
            };
            return this.Get<IEnumerable<SharedDistributedVersion>>("WorkflowSubscriptionGetUpdates", requestHeaders);
        }

        /// <summary>
        /// When the response marks a failure in its body, that body is deserialized and returned as
        /// the result. Otherwise the body stream goes to streamIoOperation while the response is
        /// still open, and the method then returns true. The callback must finish reading before it
        /// returns, because the response is disposed right after.
        /// </summary>
        public async Task<FlowServerResponse<bool?>> GetDistributionUpdate(Guid subscriberIdentity, Guid versionId, Func<Stream, Task> streamIoOperation)
        {
            var requestHeaders = new Dictionary<string, string>
            {
                { "SUBSCRIBER_ID", subscriberIdentity.ToShortGuid() },
                { "ADMIN_SERVER_OBJECT_VERSION_ID", versionId.ToShortGuid() }
            };

            using (var response = await RemoteChannel.Get("WorkflowSubscriptionGetUpdate", requestHeaders))
            {
                if (response.FailureInResponseBody)
                {
                    return DeserializeResponse<FlowServerResponse<bool?>>(response);
                }

                await streamIoOperation(response.ResponseBody);
                return true;
            }
        }
    }
}

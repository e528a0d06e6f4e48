/*
 * Client proxy that turns each runtime, suitcase and gateway call into one named request over the
 * injected channel. Every method puts the session Guid under SITTING_KEY in a dictionary of string
 * parameters and adds its own keys. It then passes the dictionary and an endpoint name to Get when
 * the call carries only parameters, or to PostSerialized when an object travels in the body. The
 * two treasure downloads skip those helpers, read the raw channel response themselves and stream
 * its body into a writer supplied by the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Runtime.Remote
{
    public class RemoteRuntimeServer : RemoteBase,
        IRuntimeServer<Guid>,
        ISuitcaseRuntimeServer<Guid>,
        IFlowServerGateway
    {
        /// <summary>
        /// Diagnostics are turned off by handing the base a NullDiagnosticConfiguration; only the
        /// channel and the serializer come from the caller.
        /// </summary>
        public RemoteRuntimeServer(IRemoteChannel channel, ISerializer serializer) : 
            base(channel, serializer, new NullDiagnosticConfiguration())
        {
        }

        public Task<FlowServerResponse<IEnumerable<SharedMenuConfiguration>>> GetMenuConfigurationList(Guid sittingKey)
        {
            // Every Guid key in this class goes through ToShortGuid, except the comma-joined
            // IDENTITIES list further down, which uses the default Guid text.
            var parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() },
            };

            return Get<IEnumerable<SharedMenuConfiguration>>("GetMenuConfigurationList", parameters);
        }

        /// <summary>
        /// GetSerializedWorkflow and GetSerializedTasks send identical parameters and differ only
        /// in endpoint name; both return the content still packed for the caller to unpack.
        /// </summary>
        public Task<FlowServerResponse<PackedContent>> GetSerializedWorkflow(Guid sittingKey, Guid version)
        {
            IDictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() },
                { "WORKFLOW_VERSION", version.ToShortGuid() }
            };

            return Get<PackedContent>("GetSerializedWorkflow", parameters);
        }

        public Task<FlowServerResponse<PackedContent>> GetSerializedTasks(Guid sittingKey, Guid version)
        {
            IDictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() },
                { "WORKFLOW_VERSION", version.ToShortGuid() }
            };

            return Get<PackedContent>("GetSerializedTasks", parameters);
        }

        public Task<FlowServerResponse<IEnumerable<SharedExecutionSeed>>> GetSeeds(
            Guid sittingKey, 
            string languageCode, 
            IEnumerable<SharedExternalCredential> externalCredentials)
        {
            IDictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() },
                { "LANGUAGE_CODE", languageCode }
            };

            // ToList enumerates the credentials once before serialization, so a lazy sequence is
            // evaluated here and a null sequence throws ArgumentNullException before any request
            // is made.
            return PostSerialized<IEnumerable<SharedExecutionSeed>>(
                "GetSeeds", parameters, externalCredentials.ToList());
        }

        public Task<FlowServerResponse<PackedContent>> ExecuteConnectorTaskAsync(
            Guid sittingKey,
            Guid workflowIdentity,
            Guid workflowVersion,
            string connectorTaskId,
            string connectorName,
            string designerLabel,
            PackedContent arguments,
            string password,
            bool isPasswordEncrypted,
            string token,
            Guid executionIdentity,
            Guid? processIdentity,
            bool useTreasuresForTables,
            bool allowSQLiteTables,
            bool hasUserAgent,
            CancellationToken cancellationToken)
        {
            // Only the sitting key goes into the parameters; every other execution detail travels
            // in the serialized request body below.
            IDictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() }
            };

            // Password, encryption flag and token are carried inside this body object rather than
            // as named parameters.
            var request = new SharedConnectorTaskExecutionRequest
            {
                WorkflowIdentity = workflowIdentity,
                WorkflowVersion = workflowVersion,
                DesignerLabel = designerLabel,
                ExecutionId = executionIdentity,
                ProcessId = processIdentity,
                ConnectorTaskId = connectorTaskId,
                UseTreasuresForTables = useTreasuresForTables,
                AllowSQLiteTables = allowSQLiteTables,
                Password = password,
                IsPasswordEncrypted = isPasswordEncrypted,
                Token = token,
                Arguments = arguments
            };

            // Unlike most calls here, this one passes the channel's MachineStepTimeout explicitly
            // and forwards the caller's cancellation token, so a long connector step can run
            // longer or be abandoned.
            var timeout = RemoteChannel.MachineStepTimeout;
            return PostSerialized<PackedContent>("ExecuteConnectorTask", parameters, request, timeout, cancellationToken);
        }

        public Task<FlowServerResponse<SharedArchivableQueryResult<SharedExecutionInfo>>> GetAvailableExecutions(
            Guid sittingKey, bool withArchive)
        {
            // bool.ToString yields "True" or "False", which is the text sent as WITH_ARCHIVE.
            IDictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() },
                { "WITH_ARCHIVE", withArchive.ToString() }
            };

            return Get<SharedArchivableQueryResult<SharedExecutionInfo>>("GetAvailableExecutions", parameters);
        }

        public Task<FlowServerResponse<SharedArchivableQueryResult<SharedExecutionInfo>>> GetExecutionGroupStatus(
            Guid sittingKey, Guid groupKey)
        {
            // The group key goes under GROUP; the same key name is reused by JoinExecutionTracks.
            IDictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() },
                { "GROUP", groupKey.ToShortGuid() }
            };

            return Get<SharedArchivableQueryResult<SharedExecutionInfo>>("GetExecutionGroupStatus", parameters);
        }

        public Task<FlowServerVoidResponse> StartProcess(Guid sittingKey, Guid workflowVersion, Guid processId)
        {
            IDictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() },
                { "WORKFLOW_VERSION", workflowVersion.ToShortGuid() },
                { "PROCESS_ID", processId.ToShortGuid() }
            };

            // The non-generic Get returns a void response, so the caller learns only success or
            // failure.
            return Get("StartProcess", parameters);
        }

        public Task<FlowServerResponse<PackedContent>> PickUpExecution(Guid sittingKey, Guid executionId)
        {
            IDictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() },
                { "EXECUTION_ID", executionId.ToShortGuid() }
            };

            return Get<PackedContent>("PickUpExecution", parameters);
        }

        public Task<FlowServerResponse<PackedContent>> JoinExecutionTracks(
            Guid sittingKey, Guid groupKey, Guid receivingExecutionIdentity)
        {
            // The group to join goes under GROUP and the execution that receives the joined tracks
            // under EXECUTION_ID.
            IDictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() },
                { "GROUP", groupKey.ToShortGuid() },
                { "EXECUTION_ID", receivingExecutionIdentity.ToShortGuid() }
            };

            return Get<PackedContent>("JoinExecutionTracks", parameters);
        }

        public Task<FlowServerResponse<string>> HandoverExecutionAsync(
            Guid sittingKey, Guid processId, Guid? handoverId, bool isFirstCall, SharedHandover handover)
        {
            var parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() },
                { "PROCESS_ID", processId.ToShortGuid() },
                { "IS_FIRST_CALL", isFirstCall.ToString() }
            };

            // When no handover id is given, the HANDOVER_ID key is left out entirely rather than
            // sent with an empty value.
            if(handoverId != null)
                parameters.Add("HANDOVER_ID", handoverId.Value.ToShortGuid());

            // The handover object is the request body, and the server's answer is read back as a
            // plain string.
            return PostSerialized<string>("HandoverExecution", parameters, handover);
        }

        public Task<FlowServerVoidResponse> FinishHandoverExecution(Guid sittingKey, SharedHandoverFinished handoverFinished)
        {
            var parameters = new Dictionary<string, string> { { "SITTING_KEY", sittingKey.ToShortGuid() } };

            return PostSerialized("FinishHandoverExecution", parameters, handoverFinished);
        }

        public Task<FlowServerVoidResponse> UpdateDeviceToken(Guid sittingKey, string deviceToken)
        {
            // The device token is sent exactly as given, with no conversion.
            IDictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() },
                { "DEVICE_TOKEN", deviceToken }
            };

            return Get("UpdateDeviceToken", parameters);
        }

        /// <summary>
        /// Downloads a treasure by streaming the raw response body into the caller's writer instead
        /// of deserializing it. PROCESS_ID is added only when a process identity is supplied.
        /// </summary>
        public async Task<FlowServerResponse<SharedTreasure>> GetTreasure(Guid sittingKey, Guid treasureId, Guid? processIdentity, Func<System.IO.Stream,Task> writer)
        {
            var parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() },
                { "TREASURE_GUID", treasureId.ToShortGuid() }
            };

            if(processIdentity != null)
                parameters.Add("PROCESS_ID", processIdentity.Value.ToShortGuid());

            // The response is disposed when this block exits, so the writer must finish with the
            // stream before its task completes; the stream cannot be kept for later.
            using (var response = await RemoteChannel.Get("GetTreasure", parameters))
            {
                // The failure body is checked first, so a structured failure from the server is
                // returned even when the status is also non-success. A generic non-user
                // ServerCrush failure is built only when the status fails and no such body is
                // present.
                if(response.FailureInResponseBody)
                {
                    return DeserializeResponse<FlowServerResponse<SharedTreasure>>(response);
                }
                else if (!response.IsSuccessStatus)
                {
                    return new FlowServerResponse<SharedTreasure>(new FlowServerFailure{ IsUserError = false, Reason = FlowServerFailureReason.ServerCrush, DetailText = "Download failed." });
                }
                else
                {
                    // Awaiting the writer keeps the response open while it copies, and any
                    // exception it throws reaches the caller.
                    await writer(response.ResponseBody);
                    // The returned treasure carries only its id, because the content has already
                    // gone to the writer; it is converted implicitly into a successful response.
                    return new SharedTreasure(treasureId);
                }
            }
        }

        public async Task<FlowServerVoidResponse> PutTreasure(Guid sittingKey, Guid treasureId, Guid? processIdentity, Func<System.IO.Stream, ValueTask> writer)
        {
            var parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() },
                { "TREASURE_GUID", treasureId.ToShortGuid() }
            };

            if(processIdentity != null)
                parameters.Add("PROCESS_ID", processIdentity.Value.ToShortGuid());

            // The upload body is produced by the caller's writer callback instead of by the
            // serializer; PROCESS_ID is optional, as in GetTreasure.
            return await PostAsync("PutTreasure", parameters, writer);
        }

        public Task<FlowServerVoidResponse> ReportCheckpoint(Guid sittingKey, SharedCheckpoint checkpoint)
        {
            var parameters = new Dictionary<string, string> { { "SITTING_KEY", sittingKey.ToShortGuid() } };

            return PostSerialized("ReportCheckpoint", parameters, checkpoint);
        }

        public Task<FlowServerResponse<IEnumerable<SharedRoleTree>>> GetRoleTrees(Guid sittingKey)
        {
            var parameters = new Dictionary<string, string> { { "SITTING_KEY", sittingKey.ToShortGuid() } };

            return Get<IEnumerable<SharedRoleTree>>("GetRoleTrees", parameters);
        }

        public Task<FlowServerResponse<IEnumerable<SharedPublicUserInformation>>> GetPublicUserInformation(Guid sittingKey)
        {
            var parameters = new Dictionary<string, string> { { "SITTING_KEY", sittingKey.ToShortGuid() } };

            return Get<IEnumerable<SharedPublicUserInformation>>("GetPublicUserInformation", parameters);
        }

        public Task<FlowServerVoidResponse> SetUserOptions(Guid sittingKey, string login, SharedUserOptions options)
        {
            // The login goes under USER_NAME, next to the sitting key, while the options object is
            // serialized as the body.
            var parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() },
                { "USER_NAME", login }
            };

            return PostSerialized("SetUserOptions", parameters, options);
        }

        public Task<FlowServerVoidResponse> RegisterLogPoint(Guid sittingKey, Guid workflowIdentity, SharedLogPoint logPoint)
        {
            // The workflow identity goes under WORKFLOW_IDENTITY, and the log point is posted as
            // the body.
            var parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() },
                { "WORKFLOW_IDENTITY", workflowIdentity.ToShortGuid() }
            };

            return PostSerialized("RegisterLogPoint", parameters, logPoint);
        }

        /// <summary>
        /// The start and end event methods send the same parameter keys and body type and differ
        /// only in endpoint name; the session Guid fills SITTING_KEY.
        /// </summary>
        public Task<FlowServerVoidResponse> RegisterStartWorkflowEvent(Guid session, Guid workflowIdentifier, SharedWorkflowEvent workflowEvent)
        {
            var parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", session.ToShortGuid() },
                { "WORKFLOW_IDENTITY", workflowIdentifier.ToShortGuid() }
            };

            return PostSerialized("RegisterStartWorkflowEvent", parameters, workflowEvent);
        }

        public Task<FlowServerVoidResponse> RegisterEndWorkflowEvent(Guid session, Guid workflowIdentifier, SharedWorkflowEvent workflowEvent)
        {
            var parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", session.ToShortGuid() },
                { "WORKFLOW_IDENTITY", workflowIdentifier.ToShortGuid() }
            };

            return PostSerialized("RegisterEndWorkflowEvent", parameters, workflowEvent);
        }

        public Task<FlowServerResponse<string>> RequestHelp(Guid session, SharedHelpRequest request)
        {
            var parameters = new Dictionary<string, string> { { "SITTING_KEY", session.ToShortGuid() } };

            return PostSerialized<string>("RequestHelp", parameters, request);
        }

        public Task<FlowServerVoidResponse> DeleteHelp(Guid session, Guid handoverIdentifier)
        {
            var parameters = new Dictionary<string, string> { { "SITTING_KEY", session.ToShortGuid() } };

            // The handover identifier is serialized as the whole body rather than sent as a named
            // parameter; DeleteHelpOnSessionClose does the same.
            return PostSerialized("DeleteHelp", parameters, handoverIdentifier);
        }

        public Task<FlowServerResponse<IEnumerable<SharedSuitcase>>> GetSuitcases(Guid session)
        {
            var parameters = new Dictionary<string, string> { { "SITTING_KEY", session.ToShortGuid() } };

            return Get<IEnumerable<SharedSuitcase>>("GetSuitcases", parameters);
        }

        public Task<FlowServerResponse<SharedSuitcaseInstance>> PackSuitcaseAsync(
            Guid session, Guid suitcaseIdentifier,
            IEnumerable<SharedExternalCredential> externalCredentials,
            IEnumerable<SharedConnectorAuthenticationInfo> connectorAuthenticationInfo, bool allowSQLiteTables,
            string accessToken)
        {
            var parameters = new Dictionary<string, string> { { "SITTING_KEY", session.ToShortGuid() } };

            // Both credential sequences are copied with ToList, so each is enumerated once and a
            // null sequence throws before the request is sent.
            var request = new SharedSuitcasePackingRequest
            {
                SuitcaseIdentifier = suitcaseIdentifier,
                AdditionalCredentials = externalCredentials.ToList(),
                ConnectorAuthenticationInfos = connectorAuthenticationInfo.ToList(),
                AllowSQLiteTables = allowSQLiteTables,
                AccessToken = accessToken
            };
            
            // The timeout is 600 seconds, ten minutes, passed without a cancellation token.
            return PostSerialized<SharedSuitcaseInstance>("PackSuitcase", parameters, request, TimeSpan.FromSeconds(600));
        }

        /// <summary>
        /// Follows the same three-way handling as GetTreasure, but the treasure is addressed by
        /// suitcase, suitcase instance and treasure id, and there is no optional process id.
        /// </summary>
        public async Task<FlowServerResponse<SharedTreasure>> GetSuitcaseTreasure(Guid session, Guid suitcaseId, Guid suitcaseInstanceId, Guid treasureId, Func<System.IO.Stream,Task> writer)
        {
            var parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", session.ToShortGuid() },
                { "SUITCASE_ID", suitcaseId.ToShortGuid() },
                { "SUITCASE_INSTANCE_ID", suitcaseInstanceId.ToShortGuid() },
                { "TREASURE_GUID", treasureId.ToShortGuid() }
            };

            using (var response = await RemoteChannel.Get("GetSuitcaseTreasure", parameters))
            {
                if(response.FailureInResponseBody)
                {
                    return DeserializeResponse<FlowServerResponse<SharedTreasure>>(response);
                }
                else if (!response.IsSuccessStatus)
                {
                    return new FlowServerResponse<SharedTreasure>(new FlowServerFailure{ IsUserError = false, Reason = FlowServerFailureReason.ServerCrush, DetailText = "Download failed." });
                }
                else
                {
                    await writer(response.ResponseBody);
                    return new SharedTreasure(treasureId);
                }
            }
        }

        public Task<FlowServerResponse<SharedWorkflowHeader>> GetLatestVersion(Guid session, Guid workflowIdentity)
        {
            var parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", session.ToShortGuid() },
                { "WORKFLOW_IDENTITY", workflowIdentity.ToShortGuid() }
            };

            return Get<SharedWorkflowHeader>("GetLatestVersion", parameters);
        }

        public Task<FlowServerResponse<Dictionary<Guid, SharedHelpRequestUpdatedProperties>>> GetExecutionHelpRequestUpdatedProperties(Guid session, IEnumerable<Guid> ids)
        {
            // For two ids the value is the two default hyphenated Guid strings joined by one
            // comma; an empty sequence gives an empty string, and a null sequence throws from
            // Select.
            var idsString = string.Join(",", ids.Select(guid => guid.ToString()).ToArray());
            
            var parameters = new Dictionary<string, string>
            {
                { "IDENTITIES", idsString },
                { "SITTING_KEY", session.ToShortGuid() }
            };

            return Get<Dictionary<Guid, SharedHelpRequestUpdatedProperties>>("GetExecutionHelpRequestUpdatedProperties", parameters);
        }

        public Task<FlowServerVoidResponse> DeleteHelpOnSessionClose(Guid session, Guid handoverIdentifier)
        {
            var parameters = new Dictionary<string, string> { { "SITTING_KEY", session.ToShortGuid() } };

            return PostSerialized("DeleteHelpOnSessionClose", parameters, handoverIdentifier);
        }

        public Task<FlowServerResponse<Guid>> GetApplicationPackageIdFromWorkflowVersion(Guid sitting, Guid workflowVersion)
        {
            var parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sitting.ToShortGuid() },
                { "WORKFLOW_VERSION", workflowVersion.ToShortGuid() }
            };

            // The endpoint name is GetApplicationPackageId, which differs from the method name.
            return Get<Guid>("GetApplicationPackageId", parameters);
        }

        public Task<FlowServerResponse<SharedPongResult>> PingServer(Guid sitting)
        {
            var parameters = new Dictionary<string, string> { { "SITTING_KEY", sitting.ToShortGuid() } };

            // Only the sitting key is sent, and the pong result comes back as the typed payload.
            return Get<SharedPongResult>("PingServer", parameters);
        }
    }
}

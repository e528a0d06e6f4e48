/*
 * Sends connector task executions to a remote server, and hands every other runtime and suitcase
 * call unchanged to a wrapped local server. The execute call builds a header dictionary from the
 * sitting key and the shared session object, wraps the task parameters in a request object, and
 * posts it through the RemoteBase channel with a long timeout. Every other member returns the
 * wrapped server's task directly, adding no headers, retries or caching. The suitcase members cast
 * the wrapped server to the suitcase interface on each call, so it must implement that interface
 * as well.
 */
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime.Remote
{
    /// <summary>
    /// Runtime server that posts connector task executions over the remote channel
    /// and delegates everything else directly to the inner <see cref="ElbeRix.Flow.Communication.Interfaces.IRuntimeServer{Guid}"/>.
    /// </summary>
    public class ProxyRemoteRuntimeServer : RemoteBase,
                                            IRuntimeServer<Guid>,
                                            ISuitcaseRuntimeServer<Guid>,
                                            IFlowServerGateway
    {
        /// <summary>
        /// Read afresh on every ExecuteConnectorTaskAsync call for the session key, language, login
        /// and device id, so the headers follow the session's current values rather than those at
        /// construction.
        /// </summary>
        private readonly IFlowSession _session;
        /// <summary>
        /// Target for every member except ExecuteConnectorTaskAsync; it must also implement
        /// ISuitcaseRuntimeServer&lt;Guid&gt;, or the suitcase members throw InvalidCastException
        /// at their cast.
        /// </summary>
        private readonly IRuntimeServer<Guid> _inner;

        #region Constructors

        /// <summary>
        /// Neither argument is checked: a null session fails only when ExecuteConnectorTaskAsync
        /// reads it, and a null inner fails only when a delegating member is called.
        /// </summary>
        public ProxyRemoteRuntimeServer(IFlowSession session, IRemoteChannel channel, IRuntimeServer<Guid> inner, ISerializer serializer)
            : base(channel, serializer, new NullDiagnosticConfiguration())
        {
            // Kept only for header values; the sitting key used in the headers comes from each
            // call's argument, not from this session.
            _session = session;
            _inner = inner;
        }

        #endregion

        #region IRuntimeServer<Guid> Members

        /// <summary>
        /// Builds the remote execution query and posts it over the remote channel via <see cref="RemoteBase.PostSerialized{T}(string, System.Collections.Generic.IDictionary{string, string}, object, TimeSpan?, CancellationToken)"/>.
        /// </summary>
        public Task<FlowServerResponse<PackedContent>> ExecuteConnectorTaskAsync(Guid sittingKey, Guid workflowIdentity, Guid workflowVersion, string connectorTaskId,
                                                                                 string connectorName, string designerLabel, PackedContent arguments,
                                                                                 string password, bool isPasswordEncrypted, string token, Guid executionIdentity,
                                                                                 Guid? processIdentity, bool useTreasuresForTables, bool allowSQLiteTables, bool hasUserAgent,
                                                                                 CancellationToken cancellationToken)
        {
            // The sitting key uses Guid.ToString(), the hyphenated 36-character form, while the
            // session key comes from the session object. The keys are distinct literals, so the
            // initializer cannot throw on duplicates. A null LanguageCode or Login is stored as a
            // null value, but a null FlowClient or ClientContext throws NullReferenceException
            // here, before anything is posted.
            var headers = new Dictionary<string, string>
                         {
                             { "SITTING_KEY", sittingKey.ToString() },
                             { "SESSION_KEY", _session.SessionKey.ToString() },
                             { "Language", _session.LanguageCode },
                             { "User", _session.Login },
                             { "DEVICE_ID", _session.FlowClient.ClientContext.DeviceId },
                         };

            // The sitting key is not part of this request body and travels only in the SITTING_KEY
            // header. The password is copied as given, and IsPasswordEncrypted carries the
            // caller's flag saying which form it is in. Arguments is passed as the same
            // PackedContent instance the caller supplied.
            var query = new ProxySharedConnectorTaskExecutionRequest
                        {
                            WorkflowIdentity = workflowIdentity,
                            WorkflowVersion = workflowVersion,
                            DesignerLabel = designerLabel,
                            ExecutionId = executionIdentity,
                            ProcessId = processIdentity,
                            ConnectorTaskId = connectorTaskId,
                            ConnectorName = connectorName,
                            UseTreasuresForTables = useTreasuresForTables,
                            AllowSQLiteTables = allowSQLiteTables,
                            Password = password,
                            IsPasswordEncrypted = isPasswordEncrypted,
                            Token = token,
                            Arguments = arguments,
                        };

            // The path argument is empty, so the post goes to the channel's base address and the
            // server tells the call apart by the headers and the request type. A 240-second
            // timeout (four minutes) is used rather than the default because connector tasks can
            // run long, and the cancellationToken argument is passed on so the caller can cancel
            // this call.
            return PostSerialized<PackedContent>(string.Empty, headers, query, TimeSpan.FromSeconds(240), cancellationToken);
        }

        /// <summary>
        /// Like every member down to PingServer, this returns the inner task without awaiting it,
        /// so faults and cancellation reach the caller exactly as the inner server produces them.
        /// </summary>
        public Task<FlowServerResponse<IEnumerable<SharedMenuConfiguration>>> GetMenuConfigurationList(Guid session)
        {
            return _inner.GetMenuConfigurationList(session);
        }

        public Task<FlowServerResponse<SharedWorkflowHeader>> GetLatestVersion(Guid session, Guid workflowIdentity)
        {
            return _inner.GetLatestVersion(session, workflowIdentity);
        }

        /// <summary>
        /// The credential sequence is handed over as is, so if it is lazy it is enumerated by the
        /// inner server, not here.
        /// </summary>
        public Task<FlowServerResponse<IEnumerable<SharedExecutionSeed>>> GetSeeds(Guid sittingKey, string languageCode, IEnumerable<SharedExternalCredential> externalCredentials)
        {
            return _inner.GetSeeds(sittingKey, languageCode, externalCredentials);
        }

        public Task<FlowServerResponse<PackedContent>> GetSerializedWorkflow(Guid session, Guid version)
        {
            return _inner.GetSerializedWorkflow(session, version);
        }

        public Task<FlowServerResponse<PackedContent>> GetSerializedTasks(Guid session, Guid version)
        {
            return _inner.GetSerializedTasks(session, version);
        }

        public Task<FlowServerResponse<SharedArchivableQueryResult<SharedExecutionInfo>>> GetAvailableExecutions(Guid session, bool withArchive)
        {
            return _inner.GetAvailableExecutions(session, withArchive);
        }

        /// <summary>
        /// Returns FlowServerVoidResponse from the inner server, so success or failure is read from
        /// that response, not from a value.
        /// </summary>
        public Task<FlowServerVoidResponse> StartProcess(Guid session, Guid workflowVersion, Guid processIdentity)
        {
            return _inner.StartProcess(session, workflowVersion, processIdentity);
        }

        public Task<FlowServerResponse<SharedArchivableQueryResult<SharedExecutionInfo>>> GetExecutionGroupStatus(Guid session, Guid groupKey)
        {
            return _inner.GetExecutionGroupStatus(session, groupKey);
        }

        public Task<FlowServerResponse<PackedContent>> JoinExecutionTracks(Guid session, Guid groupKey, Guid receivingExecutionIdentity)
        {
            return _inner.JoinExecutionTracks(session, groupKey, receivingExecutionIdentity);
        }

        public Task<FlowServerResponse<PackedContent>> PickUpExecution(Guid session, Guid handoverId)
        {
            return _inner.PickUpExecution(session, handoverId);
        }

        /// <summary>
        /// isFirstCall and the optional handoverId go through unchanged, so the inner server alone
        /// decides how a first call differs from a repeated one.
        /// </summary>
        public Task<FlowServerResponse<string>> HandoverExecutionAsync(Guid session, Guid processId, Guid? handoverId, bool isFirstCall, SharedHandover handover)
        {
            return _inner.HandoverExecutionAsync(session, processId, handoverId, isFirstCall, handover);
        }

        public Task<FlowServerVoidResponse> FinishHandoverExecution(Guid session, SharedHandoverFinished handoverFinished)
        {
            return _inner.FinishHandoverExecution(session, handoverFinished);
        }

        public Task<FlowServerVoidResponse> UpdateDeviceToken(Guid session, string deviceToken)
        {
            return _inner.UpdateDeviceToken(session, deviceToken);
        }

        /// <summary>
        /// The writer callback is passed straight through, so the inner server decides when and how
        /// it receives the treasure stream.
        /// </summary>
        public Task<FlowServerResponse<SharedTreasure>> GetTreasure(Guid session, Guid treasureId, Guid? processIdentity, Func<Stream, Task> writer)
        {
            return _inner.GetTreasure(session, treasureId, processIdentity, writer);
        }

        /// <summary>
        /// Upload counterpart of GetTreasure; the writer returns ValueTask here instead of Task,
        /// and is likewise left to the inner server to invoke.
        /// </summary>
        public Task<FlowServerVoidResponse> PutTreasure(Guid session, Guid treasureId, Guid? processIdentity, Func<Stream, ValueTask> writer)
        {
            return _inner.PutTreasure(session, treasureId, processIdentity, writer);
        }

        public Task<FlowServerVoidResponse> ReportCheckpoint(Guid session, SharedCheckpoint checkpoint)
        {
            return _inner.ReportCheckpoint(session, checkpoint);
        }

        public Task<FlowServerResponse<IEnumerable<SharedRoleTree>>> GetRoleTrees(Guid session)
        {
            return _inner.GetRoleTrees(session);
        }

        public Task<FlowServerResponse<IEnumerable<SharedPublicUserInformation>>> GetPublicUserInformation(Guid session)
        {
            return _inner.GetPublicUserInformation(session);
        }

        /// <summary>
        /// The login is passed separately from the session, so the inner server decides whose
        /// options are set.
        /// </summary>
        public Task<FlowServerVoidResponse> SetUserOptions(Guid session, string login, SharedUserOptions options)
        {
            return _inner.SetUserOptions(session, login, options);
        }

        public Task<FlowServerVoidResponse> RegisterLogPoint(Guid session, Guid workflowIdentifier, SharedLogPoint logPoint)
        {
            return _inner.RegisterLogPoint(session, workflowIdentifier, logPoint);
        }

        public Task<FlowServerVoidResponse> RegisterStartWorkflowEvent(Guid session, Guid workflowIdentifier, SharedWorkflowEvent workflowEvent)
        {
            return _inner.RegisterStartWorkflowEvent(session, workflowIdentifier, workflowEvent);
        }

        public Task<FlowServerVoidResponse> RegisterEndWorkflowEvent(Guid session, Guid workflowIdentifier, SharedWorkflowEvent workflowEvent)
        {
            return _inner.RegisterEndWorkflowEvent(session, workflowIdentifier, workflowEvent);
        }

        public Task<FlowServerResponse<string>> RequestHelp(Guid session, SharedHelpRequest request)
        {
            return _inner.RequestHelp(session, request);
        }

        public Task<FlowServerVoidResponse> DeleteHelp(Guid session, Guid handoverIdentifier)
        {
            return _inner.DeleteHelp(session, handoverIdentifier);
        }

        /// <summary>
        /// Hands the id sequence to the inner server as is, like GetSeeds does with its
        /// credentials.
        /// </summary>
        public Task<FlowServerResponse<Dictionary<Guid, SharedHelpRequestUpdatedProperties>>> GetExecutionHelpRequestUpdatedProperties(Guid session, IEnumerable<Guid> ids)
        {
            return _inner.GetExecutionHelpRequestUpdatedProperties(session, ids);
        }

        public Task<FlowServerVoidResponse> DeleteHelpOnSessionClose(Guid session, Guid handoverIdentifier)
        {
            return _inner.DeleteHelpOnSessionClose(session, handoverIdentifier);
        }

        /// <summary>
        /// Takes a sitting key and, like PingServer, passes it to the inner server instead of
        /// posting it over the channel.
        /// </summary>
        public Task<FlowServerResponse<Guid>> GetApplicationPackageIdFromWorkflowVersion(Guid sitting, Guid workflowVersion)
        {
            return _inner.GetApplicationPackageIdFromWorkflowVersion(sitting, workflowVersion);
        }

        /// <summary>
        /// Goes to the inner server, not over the remote channel, so it reports on the wrapped
        /// server and not on the channel used for connector tasks.
        /// </summary>
        public Task<FlowServerResponse<SharedPongResult>> PingServer(Guid sitting)
        {
            return _inner.PingServer(sitting);
        }

        #endregion

        #region ISuitcaseRuntimeServer members

        /// <summary>
        /// Delegates to the inner <see cref="ISuitcaseRuntimeServer{Guid}"/>.
        /// </summary>
        public Task<FlowServerResponse<IEnumerable<SharedSuitcase>>> GetSuitcases(Guid session)
        {
            // The cast runs on every call, so the inner server is checked for
            // ISuitcaseRuntimeServer<Guid> only when a suitcase member is first used, not in the
            // constructor.
            return ((ISuitcaseRuntimeServer<Guid>)_inner).GetSuitcases(session);
        }

        /// <summary>
        /// Credentials, connector authentication info and the access token are passed through
        /// unchanged, so their validation is left to the inner server.
        /// </summary>
        public Task<FlowServerResponse<SharedSuitcaseInstance>> PackSuitcaseAsync(Guid session, Guid suitcaseIdentifier,
                                                                                  IEnumerable<SharedExternalCredential> externalCredentials,
                                                                                  IEnumerable<SharedConnectorAuthenticationInfo> connectorAuthenticationInfo,
                                                                                  bool allowSQLiteTables, string accessToken)
        {
            // Same per-call cast as GetSuitcases, so this throws InvalidCastException if the inner
            // server lacks the suitcase interface.
            return ((ISuitcaseRuntimeServer<Guid>)_inner).PackSuitcaseAsync(session, suitcaseIdentifier, externalCredentials, connectorAuthenticationInfo, allowSQLiteTables, accessToken);
        }

        /// <summary>
        /// The treasure is identified by suitcase, suitcase instance and treasure ids together, and
        /// the writer receives the stream just as it does in GetTreasure.
        /// </summary>
        public Task<FlowServerResponse<SharedTreasure>> GetSuitcaseTreasure(Guid session, Guid suitcaseId, Guid suitcaseInstanceId, Guid treasureId, Func<Stream, Task> writer)
        {
            return ((ISuitcaseRuntimeServer<Guid>)_inner).GetSuitcaseTreasure(session, suitcaseId, suitcaseInstanceId, treasureId, writer);
        }

        #endregion
    }
}

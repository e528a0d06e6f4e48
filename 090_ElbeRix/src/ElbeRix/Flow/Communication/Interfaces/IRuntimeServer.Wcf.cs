/*
 * Declares the runtime contract over a token type. It covers menu and workflow lookups, suitcase
 * packing and treasure download, connector tasks, and starting, handing over and joining
 * executions. It also covers treasure upload, checkpoints, user data, workflow events and help
 * requests. Most members take a TToken session first and return a FlowServerResponse or
 * FlowServerVoidResponse. Stream content moves through Action<Stream> callbacks, and serialized
 * payloads move as PackedContent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Elberix.Flow.Communication.DC;
using Elberix.Flow.Communication.DC.Administration;
using Elberix.Flow.Communication.DC.Authentication;

namespace Elberix.Flow.Communication.Interfaces
{
    public interface IRuntimeServer<TToken> : IFlowServerGateway
    {
        FlowServerResponse<IEnumerable<SharedMenuConfiguration>> GetMenuConfigurationList(TToken session);

        FlowServerResponse<SharedWorkflowHeader> GetLatestVersion(TToken session, Guid workflowIdentity);

        FlowServerResponse<IEnumerable<SharedSuitcase>> GetSuitcases(TToken session);

        FlowServerResponse<SharedSuitcaseInstance> PackSuitcase(TToken session, Guid suitcaseIdentifier, IEnumerable<SharedExternalCredential> externalCredentials, bool allowSQLiteTables);

        /// <summary>
        /// A treasure is addressed here by three Guids (suitcase, suitcase instance and treasure),
        /// and its content goes through the writer callback.
        /// </summary>
        FlowServerResponse<SharedTreasure> GetSuitcaseTreasure(TToken session, Guid suitcaseId, Guid suitcaseInstanceId, Guid treasureId, Action<Stream> writer);

        /// <summary>
        /// This is the only member here that takes a raw Guid sittingKey rather than a TToken
        /// session.
        /// </summary>
        FlowServerResponse<IEnumerable<SharedExecutionSeed>> GetSeeds(Guid sittingKey, string languageCode, IEnumerable<SharedExternalCredential> externalCredentials);

        FlowServerResponse<PackedContent> GetSerializedWorkflow(TToken session, Guid version);

        /// <summary>
        /// Identifies the task by workflow identity, workflow version and the connectorTaskId
        /// string. Arguments go in and the result comes back as PackedContent, and processIdentity
        /// is the only nullable id.
        /// </summary>
        FlowServerResponse<PackedContent> ExecuteConnectorTask(TToken session, Guid workflowIdentity, Guid workflowVersion, string connectorTaskId, PackedContent arguments, string password, Guid executionIdentity, Guid? processIdentity, bool useTreasuresForTables, bool allowSQLiteTables);

        FlowServerResponse<SharedArchivableQueryResult<SharedExecutionInfo>> GetAvailableExecutions(TToken session, bool withArchive);

        FlowServerVoidResponse StartProcess(TToken session, Guid workflowVersion, Guid processIdentity);

        /// <summary>
        /// Returns the same result type as GetAvailableExecutions but takes a groupKey instead of
        /// withArchive, the same key JoinExecutionTracks takes.
        /// </summary>
        FlowServerResponse<SharedArchivableQueryResult<SharedExecutionInfo>> GetExecutionGroupStatus(TToken session, Guid groupKey);

        FlowServerResponse<PackedContent> JoinExecutionTracks(TToken session, Guid groupKey, Guid receivingExecutionIdentity);

        /// <summary>
        /// PickUpExecution gets PackedContent back for a handoverId. HandoverExecution and
        /// FinishHandoverExecution send their payload objects and return no data.
        /// </summary>
        FlowServerResponse<PackedContent> PickUpExecution(TToken session, Guid handoverId);

        FlowServerVoidResponse HandoverExecution(TToken session, Guid processId, SharedHandover handover);

        FlowServerVoidResponse FinishHandoverExecution(TToken session, SharedHandoverFinished handoverFinished);

        FlowServerVoidResponse UpdateDeviceToken(TToken session, string deviceToken);

        /// <summary>
        /// GetTreasure and PutTreasure take identical parameters, stream callback included, but
        /// only GetTreasure returns a SharedTreasure.
        /// </summary>
        FlowServerResponse<SharedTreasure> GetTreasure(TToken session, Guid treasureId, Guid? processIdentity, Action<Stream> writer);

        FlowServerVoidResponse PutTreasure(TToken session, Guid treasureId, Guid? processIdentity, Action<Stream> writer);

        FlowServerVoidResponse ReportCheckpoint(TToken session, SharedCheckpoint checkpoint);

        FlowServerResponse<IEnumerable<SharedRoleTree>> GetRoleTrees(TToken session);

        FlowServerResponse<IEnumerable<SharedPublicUserInformation>> GetPublicUserInformation(TToken session);

        FlowServerVoidResponse SetUserOptions(TToken session, string login, SharedUserOptions options);

        FlowServerVoidResponse RegisterLogPoint(TToken session, Guid workflowIdentifier, SharedLogPoint logPoint);

        FlowServerVoidResponse RegisterStartWorkflowEvent(TToken session, Guid workflowIdentifier, SharedWorkflowEvent workflowEvent);

        FlowServerVoidResponse RegisterEndWorkflowEvent(TToken session, Guid workflowIdentifier, SharedWorkflowEvent workflowEvent);

        FlowServerResponse<string> RequestHelp(TToken session, SharedHelpRequest request);

        FlowServerVoidResponse DeleteHelp(TToken session, Guid handoverIdentifier);

        /// <summary>
        /// Batch lookup: a set of ids goes in, and a Dictionary keyed by Guid comes out.
        /// </summary>
        FlowServerResponse<Dictionary<Guid, SharedHelpRequestUpdatedProperties>> GetExecutionHelpRequestUpdatedProperties(TToken session, IEnumerable<Guid> ids);

        FlowServerVoidResponse DeleteHelpOnSessionClose(TToken session, Guid handoverIdentifier);

        FlowServerResponse<Guid> GetApplicationPackageIdFromWorkflowVersion(TToken sitting, Guid workflowVersion);

        FlowServerResponse<SharedPongResult> PingServer(TToken sitting);
    }
}

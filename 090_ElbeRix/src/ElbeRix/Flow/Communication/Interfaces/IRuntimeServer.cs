/*
 * Declares the runtime calls a client makes while running workflows. They cover fetching versions
 * and seeds, downloading packed workflows and tasks, running connector tasks, handing executions
 * over and picking them up, and moving treasures as streams. Checkpoints, log points, events and
 * help requests are reported through it too. The suitcase members are inherited from
 * ISuitcaseRuntimeServer and the gateway contract from IFlowServerGateway, with TToken
 * contravariant for both. Workflow, task and result payloads travel as PackedContent, while
 * treasure bytes pass through stream callbacks.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Communication.Interfaces
{
    public interface IRuntimeServer<in TToken> : ISuitcaseRuntimeServer<TToken>, IFlowServerGateway
    {
        //Menu Configuration
        Task<FlowServerResponse<IEnumerable<SharedMenuConfiguration>>> GetMenuConfigurationList(TToken session);

        // Versions
        Task<FlowServerResponse<SharedWorkflowHeader>> GetLatestVersion(TToken session, Guid workflowIdentity);
        // Seeds
        Task<FlowServerResponse<IEnumerable<SharedExecutionSeed>>> GetSeeds(Guid sittingKey, string languageCode, IEnumerable<DC.Authentication.SharedExternalCredential> externalCredentials);

        Task<FlowServerResponse<PackedContent>> GetSerializedWorkflow(TToken session, Guid version);
        Task<FlowServerResponse<PackedContent>> GetSerializedTasks(TToken session, Guid version);
        /// <summary>
        /// Many arguments share types (several Guid, string and bool values), so swapped arguments
        /// still compile. This is the only member in the interface that accepts a
        /// CancellationToken.
        /// </summary>
        Task<FlowServerResponse<PackedContent>> ExecuteConnectorTaskAsync(TToken session, Guid workflowIdentity, Guid workflowVersion, string connectorTaskId, string connectorName,  string designerLabel, PackedContent arguments, string password, bool isPasswordEncrypted, string token, Guid executionIdentity, Guid? processIdentity, bool useTreasuresForTables, bool allowSQLiteTables, bool hasUserAgent, CancellationToken cancellationToken);
        Task<FlowServerResponse<SharedArchivableQueryResult<SharedExecutionInfo>>> GetAvailableExecutions(TToken session, bool withArchive);
        Task<FlowServerVoidResponse> StartProcess(TToken session, Guid workflowVersion, Guid processIdentity);

        Task<FlowServerResponse<SharedArchivableQueryResult<SharedExecutionInfo>>> GetExecutionGroupStatus(TToken session, Guid groupKey);
        /// <summary>
        /// Finish a process group and add the instance produced tracks to a currently running process instance.
        /// </summary>
        /// <param name="session">The session to use.</param>
        /// <param name="groupKey">The process group identification to join.</param>
        /// <param name="receivingExecutionIdentity">The identification of the process instance receiving the data produced in the group.</param>
        /// <returns></returns>
        Task<FlowServerResponse<PackedContent>> JoinExecutionTracks(TToken session, Guid groupKey, Guid receivingExecutionIdentity);

        Task<FlowServerResponse<PackedContent>> PickUpExecution(TToken session, Guid handoverId);
        /// <summary>
        /// The handoverId is nullable, so the call can be made without an existing handover id; the
        /// reply is a string.
        /// </summary>
        Task<FlowServerResponse<string>> HandoverExecutionAsync(TToken session, Guid processId, Guid? handoverId, bool isFirstCall, SharedHandover handover);
        Task<FlowServerVoidResponse> FinishHandoverExecution(TToken session, SharedHandoverFinished handoverFinished);

        Task<FlowServerVoidResponse> UpdateDeviceToken(TToken session, string deviceToken);

        /// <summary>
        /// This writer callback returns Task, while PutTreasure's writer returns ValueTask, so one
        /// delegate cannot serve both.
        /// </summary>
        Task<FlowServerResponse<SharedTreasure>> GetTreasure(TToken session, Guid treasureId, Guid? processIdentity, Func<Stream, Task> writer);

        Task<FlowServerVoidResponse> PutTreasure(TToken session, Guid treasureId, Guid? processIdentity, Func<Stream, ValueTask> writer);

        Task<FlowServerVoidResponse> ReportCheckpoint(TToken session, SharedCheckpoint checkpoint);

        /// <summary>
        /// The signature matches IBasicAdminServer.GetRoleTrees, so a class implementing both
        /// interfaces with the same session type can satisfy them with one public method.
        /// </summary>
        Task<FlowServerResponse<IEnumerable<SharedRoleTree>>> GetRoleTrees(TToken session);
        Task<FlowServerResponse<IEnumerable<SharedPublicUserInformation>>> GetPublicUserInformation(TToken session);
        Task<FlowServerVoidResponse> SetUserOptions(TToken session, string login, SharedUserOptions options);
        Task<FlowServerVoidResponse> RegisterLogPoint(TToken session, Guid workflowIdentifier, SharedLogPoint logPoint);
        Task<FlowServerVoidResponse> RegisterStartWorkflowEvent(TToken session, Guid workflowIdentifier, SharedWorkflowEvent workflowEvent);
        Task<FlowServerVoidResponse> RegisterEndWorkflowEvent(TToken session, Guid workflowIdentifier, SharedWorkflowEvent workflowEvent);


        Task<FlowServerResponse<string>> RequestHelp(TToken session, SharedHelpRequest request);
        Task<FlowServerVoidResponse> DeleteHelp(TToken session, Guid handoverIdentifier);
        Task<FlowServerResponse<Dictionary<Guid, SharedHelpRequestUpdatedProperties>>> GetExecutionHelpRequestUpdatedProperties(TToken session, IEnumerable<Guid> ids);
        /// <summary>
        /// It takes the same arguments as DeleteHelp, so only the member name selects which one is
        /// called.
        /// </summary>
        Task<FlowServerVoidResponse> DeleteHelpOnSessionClose(TToken session, Guid handoverIdentifier);
        Task<FlowServerResponse<Guid>> GetApplicationPackageIdFromWorkflowVersion(TToken sitting, Guid workflowVersion);
        /// <summary>
        /// The ping returns a SharedPongResult payload rather than a bare void response.
        /// </summary>
        Task<FlowServerResponse<SharedPongResult>> PingServer(TToken sitting);
    }

}

/*
 * Declares the runtime calls made against the flow server for a token type TToken. They read menu
 * configurations and workflow versions, pack suitcases and fetch their treasures, and run
 * connector tasks. They also start, hand over, pick up and join executions, read and write
 * treasures, and report checkpoints, log points, workflow events and help requests. Workflows,
 * connector arguments and executions travel as PackedContent wrappers, and binary treasure data
 * moves through an Action<Stream> supplied by the caller. Calls with no result return
 * FlowServerVoidResponse.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Diagnostic;
using System;
using System.Collections.Generic;
using System.IO;
using COMMUNICATION = ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Authentication;

namespace ElbeRix.Flow.Communication.Interfaces
{
	public interface IRuntimeServer<TToken> : IFlowServerGateway
	{
		FlowServerResponse<IEnumerable<SharedMenuConfiguration>> GetMenuConfigurationList(TToken session, TimeMeasurement timeMeasurement);

		FlowServerResponse<SharedWorkflowHeader> GetLatestVersion(TToken session, Guid workflowIdentity, TimeMeasurement timeMeasurement);

		FlowServerResponse<IEnumerable<SharedSuitcase>> GetSuitcases(TToken session, TimeMeasurement timeMeasurement);

		/// <summary>
		/// Receives external credentials and an allowSQLiteTables flag. ExecuteConnectorTask takes
		/// the same flag.
		/// </summary>
		FlowServerResponse<SharedSuitcaseInstance> PackSuitcase(TToken session, Guid suitcaseIdentifier, IEnumerable<SharedExternalCredential> externalCredentials, bool allowSQLiteTables, TimeMeasurement timeMeasurement);
		
		/// <summary>
		/// Addresses a treasure by three Guids: suitcase, suitcase instance and treasure. The
		/// content goes through the writer delegate, while the response returns the Treasure.
		/// </summary>
		FlowServerResponse<Treasure> GetSuitcaseTreasure(TToken session, Guid suitcaseId, Guid suitcaseInstanceId, Guid treasureId, Action<Stream> writer, TimeMeasurement timeMeasurement);

		/// <summary>
		/// Unlike the rest of this interface, it takes a plain Guid sittingKey instead of TToken
		/// and has no TimeMeasurement.
		/// </summary>
		FlowServerResponse<IEnumerable<SharedExecutionSeed>> GetSeeds(Guid sittingKey, string languageCode, IEnumerable<SharedExternalCredential> externalCredentials);

		FlowServerResponse<PackedContent<Workflow>> GetSerializedWorkflow(
			TToken session,
			 Guid version, TimeMeasurement timeMeasurement);

		/// <summary>
		/// Arguments go in and results come back as PackedContent&lt;TrinketDictionary&gt;. The
		/// task is identified by workflow identity, workflow version and a string id, and
		/// processIdentity may be null.
		/// </summary>
		FlowServerResponse<PackedContent<TrinketDictionary>> ExecuteConnectorTask(
			TToken session,
			 Guid workflowIdentity,
			 Guid workflowVersion,
			 string connectorTaskId,
			 PackedContent<TrinketDictionary> arguments,
			 string password, Guid executionIdentity,
			 Guid? processIdentity,
			 bool useTreasuresForTables,
			 bool allowSQLiteTables, TimeMeasurement timeMeasurement);

		FlowServerResponse<SharedArchivableQueryResult<SharedExecutionInfo>> GetAvailableExecutions(TToken session, bool withArchive, TimeMeasurement timeMeasurement);

		FlowServerVoidResponse StartProcess(TToken session, Guid workflowVersion, Guid processIdentity, TimeMeasurement timeMeasurement);

		/// <summary>
		/// Shares the SharedArchivableQueryResult&lt;SharedExecutionInfo&gt; result type with
		/// GetAvailableExecutions and is keyed by a group Guid.
		/// </summary>
		FlowServerResponse<SharedArchivableQueryResult<SharedExecutionInfo>> GetExecutionGroupStatus(TToken session, Guid groupKey, TimeMeasurement timeMeasurement);
		
		/// <summary>
		/// Takes the same group key as GetExecutionGroupStatus and also names the receiving
		/// execution.
		/// </summary>
		FlowServerResponse<PackedContent<JoinedWorkflowExecution>> JoinExecutionTracks(TToken session, Guid groupKey, Guid receivingExecutionIdentity, TimeMeasurement timeMeasurement);
		
		/// <summary>
		/// Keyed by a handover Guid, while HandoverExecution takes a process Guid together with a
		/// SharedHandover object.
		/// </summary>
		FlowServerResponse<PackedContent<DeliverableWorkflowExecution>> PickUpExecution(TToken session, Guid handoverId, TimeMeasurement timeMeasurement);
		
		FlowServerVoidResponse HandoverExecution(TToken session, Guid processId, SharedHandover handover, TimeMeasurement timeMeasurement);
		
		FlowServerVoidResponse FinishHandoverExecution(TToken session, SharedHandoverFinished handoverFinished, TimeMeasurement timeMeasurement);

		FlowServerVoidResponse UpdateDeviceToken(TToken session, string deviceToken, TimeMeasurement timeMeasurement);

		/// <summary>
		/// GetTreasure and PutTreasure both take a nullable process identity and an
		/// Action&lt;Stream&gt;. Only GetTreasure returns Treasure metadata.
		/// </summary>
		FlowServerResponse<Treasure> GetTreasure(TToken session, Guid treasureId, Guid? processIdentity, Action<Stream> writer, TimeMeasurement timeMeasurement);
		
		FlowServerVoidResponse PutTreasure(TToken session, Guid treasureId, Guid? processIdentity, Action<Stream> writer, TimeMeasurement timeMeasurement);

		FlowServerVoidResponse ReportCheckpoint(TToken session, SharedCheckpoint checkpoint, TimeMeasurement timeMeasurement);
		
		FlowServerResponse<IEnumerable<SharedRoleTree>> GetRoleTrees(TToken session, TimeMeasurement timeMeasurement);
		
		FlowServerResponse <IEnumerable<SharedPublicUserInformation>> GetPublicUserInformation(TToken session, TimeMeasurement timeMeasurement);

		FlowServerVoidResponse SetUserOptions(TToken session, string login, SharedUserOptions options, TimeMeasurement timeMeasurement);

		/// <summary>
		/// Log points and the start and end workflow events are each tied to a workflow identifier
		/// Guid.
		/// </summary>
		FlowServerVoidResponse RegisterLogPoint(TToken session, Guid workflowIdentifier, SharedLogPoint logPoint, TimeMeasurement timeMeasurement);

		FlowServerVoidResponse RegisterStartWorkflowEvent(TToken session, Guid workflowIdentifier, SharedWorkflowEvent workflowEvent, TimeMeasurement timeMeasurement);
		
		FlowServerVoidResponse RegisterEndWorkflowEvent(TToken session, Guid workflowIdentifier, SharedWorkflowEvent workflowEvent, TimeMeasurement timeMeasurement);

		/// <summary>
		/// Returns a string. DeleteHelp and DeleteHelpOnSessionClose then take a handover
		/// identifier instead.
		/// </summary>
		FlowServerResponse<string> RequestHelp(TToken session, SharedHelpRequest request, TimeMeasurement timeMeasurement);

		FlowServerVoidResponse DeleteHelp(TToken session, Guid handoverIdentifier, TimeMeasurement timeMeasurement);

		/// <summary>
		/// Returns a dictionary keyed by Guid for the ids passed in.
		/// </summary>
		FlowServerResponse<Dictionary<Guid, SharedHelpRequestUpdatedProperties>> GetExecutionHelpRequestUpdatedProperties(TToken session, IEnumerable<Guid> ids, TimeMeasurement timeMeasurement);

		FlowServerVoidResponse DeleteHelpOnSessionClose(TToken session, Guid handoverIdentifier, TimeMeasurement measurement);

		/// <summary>
		/// Returns a single Guid derived from the workflow version.
		/// </summary>
		FlowServerResponse<Guid> GetApplicationPackageIdFromWorkflowVersion(TToken sitting, Guid workflowVersion, TimeMeasurement measurement);
	}
}

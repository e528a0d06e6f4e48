using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Communication;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Runtime.Remote
{
    /// <summary>
    /// Gateway that maps each server operation onto one remote action over the channel held by the
    /// base class. Every call names the action with a fixed string and sends the sitting key as
    /// SITTING_KEY, so renaming an action or a query key here breaks the server contract even
    /// though the C# still compiles.
    /// </summary>
    public class RemoteRuntimeServer : RemoteBase, IRuntimeServer<Guid>, IFlowServerGateway
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteRuntimeServer"/> class.
        /// </summary>
        /// <param name="channel">Remote channel.</param>
        /// <param name="serializer">Serializer.</param>
        public RemoteRuntimeServer(IRemoteChannel channel, ISerializer serializer)
            : base(channel, serializer)
        {
        }

        /// <summary>
        /// Method gets list of available menu configurations.
        /// </summary>
        /// <param name="sittingKey">Sitting globally unique key.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerResponse{T}"/> of the collection of menu configurations.</returns>
        public FlowServerResponse<IEnumerable<SharedMenuConfiguration>> GetMenuConfigurationList(Guid sittingKey, TimeMeasurement timeMeasurement)
        {
            // The sitting key alone identifies whose menus are listed.
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                             { "SITTING_KEY", sittingKey.ToShortGuid() }
                                                         };

            return Get<IEnumerable<SharedMenuConfiguration>>("GetMenuConfigurationList", queryString);
        }

        /// <summary>
        /// Method gets serialized workflow.
        /// </summary>
        /// <param name="sittingKey">Sitting globally unique key.</param>
        /// <param name="version">Workflow version globally unique key.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerResponse{T}"/> of the <see cref="PackedContent{T}"/> containing the <see cref="Workflow"/> instance.</returns>
        public FlowServerResponse<PackedContent<Workflow>> GetSerializedWorkflow(Guid sittingKey, Guid version, TimeMeasurement timeMeasurement)
        {
            // The version key picks one exact workflow definition, and the result stays packed for
            // the caller to unpack.
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                             { "SITTING_KEY", sittingKey.ToShortGuid() }, 
                                                             { "WORKFLOW_VERSION", version.ToShortGuid() }
                                                         };

            return Get<PackedContent<Workflow>>("GetSerializedWorkflow", queryString);
        }

        /// <summary>
        /// Method retrieves execution seeds from the server for a given sitting - the method returns only these
        /// execution seeds whose sitting orders the execution.
        /// </summary>
        /// <param name="sittingKey">Sitting key – globally unique key of a given sitting.</param>
        /// <param name="languageCode">Chosen display language.</param>
        /// <param name="externalCredentials">The list of external credentials.</param>
        /// <returns>Instance of the <see cref="FlowServerResponse{T}"/> of the collection of execution seeds.</returns>
        public FlowServerResponse<IEnumerable<SharedExecutionSeed>> GetSeeds(Guid sittingKey, string languageCode, IEnumerable<SharedExternalCredential> externalCredentials)
        {
            // The language code is sent as given, so a null code becomes whatever the channel
            // writes for a null query value.
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                             { "SITTING_KEY", sittingKey.ToShortGuid() }, 
                                                             { "LANGUAGE_CODE", languageCode }
                                                         };

            // ToList forces the credential sequence to be fully read before serializing, so a lazy
            // sequence is enumerated exactly once here; a null sequence throws before anything is
            // sent.
            return PostSerialized<IEnumerable<SharedExecutionSeed>>("GetSeeds", queryString, externalCredentials.ToList());
        }

        /// <summary>
        /// Method executes connection task step.
        /// </summary>
        /// <param name="sittingKey">Sitting globally unique key.</param>
        /// <param name="workflowIdentity">Workflow globally unique key.</param>
        /// <param name="workflowVersion">Workflow version globally unique key.</param>
        /// <param name="connectorTaskId">Connection step identifier - depends on connection step type.</param>
        /// <param name="arguments">List of values - for example sql query parameters.</param>
        /// <param name="password">Password to TES/NovaFlow client.</param>
        /// <param name="executionIdentity">Execution identity globally unique key.</param>
        /// <param name="processIdentity">Process identity globally unique key.</param>
        /// <param name="useTreasuresForTables">Use Treasures for Tables.</param>
        /// <param name="allowSQLiteTables">Allow SQLite Tables.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerResponse{T}"/> of the list of trinkets.</returns>
        public FlowServerResponse<PackedContent<TrinketDictionary>> ExecuteConnectorTask(
            Guid sittingKey,
            Guid workflowIdentity,
            Guid workflowVersion,
            string connectorTaskId,
            PackedContent<TrinketDictionary> arguments,
            string password,
            Guid executionIdentity,
            Guid? processIdentity,
            bool useTreasuresForTables,
            bool allowSQLiteTables,
            TimeMeasurement timeMeasurement)
        {
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                             { "SITTING_KEY", sittingKey.ToShortGuid() }
                                                         };

            // Everything except the sitting key travels in the posted body rather than the query
            // string, including the password and the packed arguments.
            SharedConnectorTaskExecutionRequest request = new SharedConnectorTaskExecutionRequest
            {
                WorkflowIdentity = workflowIdentity,
                WorkflowVersion = workflowVersion,
                ExecutionId = executionIdentity,
                ProcessId = processIdentity,
                ConnectorTaskId = connectorTaskId,
                UseTreasuresForTables = useTreasuresForTables,
                AllowSQLiteTables = allowSQLiteTables,
                Password = password,
                Arguments = arguments
            };

            // The connector result comes back packed, and unpacking is left to the caller.
            return PostSerialized<PackedContent<TrinketDictionary>>("ExecuteConnectorTask", queryString, request);
        }

        /// <summary>
        /// Gets available executions.
        /// </summary>
        /// <param name="sittingKey">Sitting key.</param>
        /// <param name="withArchive">If set to <c>true</c> include archive entries, otherwise not.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerResponse{T}"/> of the collection of the <see cref="SharedExecutionInfo"/> instances.</returns>
        public FlowServerResponse<SharedArchivableQueryResult<SharedExecutionInfo>> GetAvailableExecutions(Guid sittingKey, bool withArchive, TimeMeasurement timeMeasurement)
        {
            // bool.ToString yields "True" or "False", so the server must accept that
            // capitalization for WITH_ARCHIVE.
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                             { "SITTING_KEY", sittingKey.ToShortGuid() }, 
                                                             { "WITH_ARCHIVE", withArchive.ToString() }
                                                         };

            return Get<SharedArchivableQueryResult<SharedExecutionInfo>>("GetAvailableExecutions", queryString);
        }

        /// <summary>
        /// Returns the status of the executions in one group, with the same result shape as
        /// GetAvailableExecutions; the group key is sent as GROUP.
        /// </summary>
        public FlowServerResponse<SharedArchivableQueryResult<SharedExecutionInfo>> GetExecutionGroupStatus(
            Guid sittingKey, Guid groupKey, TimeMeasurement timeMeasurement)
        {
            // Sitting and group keys go in the query string in short form, as for every other Guid
            // sent by key name here.
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                             { "SITTING_KEY", sittingKey.ToShortGuid() },
                                                             { "GROUP", groupKey.ToShortGuid() }
                                                         };

            return Get<SharedArchivableQueryResult<SharedExecutionInfo>>("GetExecutionGroupStatus", queryString);
        }

        /// <summary>
        /// Method starts workflow process.
        /// </summary>
        /// <param name="sittingKey">Sitting globally unique key.</param>
        /// <param name="workflowVersion">Workflow version globally unique key.</param>
        /// <param name="processId">Workflow process unique key.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerVoidResponse"/>.</returns>
        public FlowServerVoidResponse StartProcess(Guid sittingKey, Guid workflowVersion, Guid processId, TimeMeasurement timeMeasurement)
        {
            // Process id, version and sitting are all supplied by the client, so the process
            // identity is chosen before the server sees the request.
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                             { "SITTING_KEY", sittingKey.ToShortGuid() }, 
                                                             { "WORKFLOW_VERSION", workflowVersion.ToShortGuid() }, 
                                                             { "PROCESS_ID", processId.ToShortGuid() }
                                                         };

            return Get("StartProcess", queryString);
        }

        /// <summary>
        /// Method picks up workflow execution.
        /// </summary>
        /// <param name="sittingKey">Sitting globally unique key.</param>
        /// <param name="executionId">Executing unique key.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerResponse{T}"/> of the <see cref="PackedContent{T}"/> containing <see cref="DeliverableWorkflowExecution"/> instance.</returns>
        public FlowServerResponse<PackedContent<DeliverableWorkflowExecution>> PickUpExecution(Guid sittingKey, Guid executionId, TimeMeasurement timeMeasurement)
        {
            // The execution picked up is returned packed, together with the data needed to deliver
            // it.
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                             { "SITTING_KEY", sittingKey.ToShortGuid() }, 
                                                             { "EXECUTION_ID", executionId.ToShortGuid() }
                                                         };

            return Get<PackedContent<DeliverableWorkflowExecution>>("PickUpExecution", queryString);
        }

        /// <summary>
        /// Method joins execution tracks.
        /// </summary>
        /// <param name="sittingKey">Sitting globally unique identifier.</param>
        /// <param name="groupKey">Group globally unique identifier.</param>
        /// <param name="receivingExecutionIdentity">Receiving track execution globally unique identifier.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerResponse{T}"/> of the <see cref="PackedContent{T}"/> containing <see cref="JoinedWorkflowExecution"/> instance.</returns>
        public FlowServerResponse<PackedContent<JoinedWorkflowExecution>> JoinExecutionTracks(
            Guid sittingKey, Guid groupKey, Guid receivingExecutionIdentity, TimeMeasurement timeMeasurement)
        {
            // The receiving execution is sent as EXECUTION_ID, the same key PickUpExecution uses
            // for the execution being picked up.
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                             { "SITTING_KEY", sittingKey.ToShortGuid() },
                                                             { "GROUP", groupKey.ToShortGuid() },
                                                             { "EXECUTION_ID", receivingExecutionIdentity.ToShortGuid() }
                                                         };

            return Get<PackedContent<JoinedWorkflowExecution>>("JoinExecutionTracks", queryString);
        }

        /// <summary>
        /// Method handovers execution.
        /// </summary>
        /// <param name="sittingKey">Sitting globally unique key.</param>
        /// <param name="processId">Process globally unique key.</param>
        /// <param name="handover">Handover parameters.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerVoidResponse"/>.</returns>
        public FlowServerVoidResponse HandoverExecution(Guid sittingKey, Guid processId, SharedHandover handover, TimeMeasurement timeMeasurement)
        {
            // Only the identifiers go in the query string; the handover details are posted in the
            // body.
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                             { "SITTING_KEY", sittingKey.ToShortGuid() },
                                                             { "PROCESS_ID", processId.ToShortGuid() },
                                                         };

            return PostSerialized("HandoverExecution", queryString, handover);
        }

        /// <summary>
        /// Method finish handover execution.
        /// </summary>
        /// <param name="sittingKey">Sitting globally unique key.</param>
        /// <param name="handoverFinished">Information about handover finish.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerVoidResponse"/>.</returns>
        public FlowServerVoidResponse FinishHandoverExecution(Guid sittingKey, SharedHandoverFinished handoverFinished, TimeMeasurement timeMeasurement)
        {
            // Only the sitting key is in the query string; the finish details are in the body.
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                             { "SITTING_KEY", sittingKey.ToShortGuid() }
                                                         };

            return PostSerialized("FinishHandoverExecution", queryString, handoverFinished);
        }

        /// <summary>
        /// Method updated device token for Push Notification Service.
        /// </summary>
        /// <param name="sittingKey">Sitting globally unique key.</param>
        /// <param name="deviceToken">Device token string.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerVoidResponse"/>.</returns>
        public FlowServerVoidResponse UpdateDeviceToken(Guid sittingKey, string deviceToken, TimeMeasurement timeMeasurement)
        {
            // The device token is sent as raw query text, not in short Guid form.
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                             { "SITTING_KEY", sittingKey.ToShortGuid() }, 
                                                             { "DEVICE_TOKEN", deviceToken }
                                                         };

            return Get("UpdateDeviceToken", queryString);
        }

        /// <summary>
        /// Gets the treasure.
        /// </summary>
        /// <param name="sittingKey">Sitting identifier.</param>
        /// <param name="treasureId">The treasure identifier included in an instance of the <see cref="Workflow"/>.</param>
        /// <param name="processIdentity"> Process identity when task execution takes place.</param>
        /// <param name="writer">Writer.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerResponse{T}"/> of the treasure object.</returns>
        public FlowServerResponse<Treasure> GetTreasure(Guid sittingKey, Guid treasureId, Guid? processIdentity, Action<Stream> writer, TimeMeasurement timeMeasurement)
        {
            // Both keys use the short Guid form, as everywhere else in this class.
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                                 { "SITTING_KEY", sittingKey.ToShortGuid() }, 
                                                                 { "TREASURE_GUID", treasureId.ToShortGuid() }, 
                                                         };

            // PROCESS_ID is added only when a process identity is given, so a download outside
            // task execution sends the sitting and treasure keys alone.
            if (processIdentity != null)
                queryString.Add("PROCESS_ID", processIdentity.Value.ToShortGuid());

            // The response is disposed when this block ends, so the writer must read the whole
            // body during its call; a stream kept for later would point at a disposed response.
            using (RemoteResponse response = RemoteChannel.Get("GetTreasure", queryString))
            {
                // A failure carried in the body is checked before the HTTP status, so a
                // server-reported failure reaches the caller with its own reason and detail
                // instead of the generic download failure below.
                if (response.FailureInResponseBody)
                    return DeserializeResponse<FlowServerResponse<Treasure>>(response);

                // Any other non-success status becomes a non-user server failure, because the body
                // cannot then be read as treasure content.
                if (!response.IsSuccessStatusCode)
                    return new FlowServerResponse<Treasure>(new FlowServerFailure { IsUserError = false, Reason = FlowServerFailureReason.ServerCrush, DetailText = "Download failed." });

                // The body stream is passed to the caller's writer unbuffered, so the caller
                // decides where the bytes go, and a large file never has to sit in memory here.
                writer.Invoke(response.ResponseBody);
                // A Treasure is returned where a response is declared, so this relies on a
                // conversion from Treasure to the response type; the result holds only the
                // requested identifier, not anything read from the body.
                return new Treasure(treasureId);
            }
        }

        /// <summary>
        /// Puts the treasure.
        /// </summary>
        /// <param name="sittingKey">Sitting ID.</param>
        /// <param name="treasureId">The treasure identifier.</param>
        /// <param name="processIdentity">Process identity when task execution takes place.</param>
        /// <param name="writer">Writer.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerVoidResponse"/>.</returns>
        public FlowServerVoidResponse PutTreasure(Guid sittingKey, Guid treasureId, Guid? processIdentity, Action<Stream> writer, TimeMeasurement timeMeasurement)
        {
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                                 { "SITTING_KEY", sittingKey.ToShortGuid() }, 
                                                                 { "TREASURE_GUID", treasureId.ToShortGuid() }, 
                                                         };

            // As in GetTreasure, PROCESS_ID is sent only for uploads made during task execution.
            if (processIdentity != null)
                queryString.Add("PROCESS_ID", processIdentity.Value.ToShortGuid());

            // The writer fills the request body, so the upload is streamed from the caller rather
            // than serialized here.
            return Post("PutTreasure", queryString, writer);
        }

        /// <summary>
        /// Method reports checkpoint.
        /// </summary>
        /// <param name="sittingKey">Sitting globally unique key.</param>
        /// <param name="checkpoint">Checkpoint data.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerVoidResponse"/>.</returns>
        public FlowServerVoidResponse ReportCheckpoint(Guid sittingKey, SharedCheckpoint checkpoint, TimeMeasurement timeMeasurement)
        {
            // The checkpoint is posted in the body under the caller's sitting.
            Dictionary<string, string> queryString = new Dictionary<string, string> { { "SITTING_KEY", sittingKey.ToShortGuid() } };
            return PostSerialized("ReportCheckpoint", queryString, checkpoint);
        }

        /// <summary>
        /// Method gets list of role trees.
        /// </summary>
        /// <param name="sittingKey">Sitting globally unique key.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerResponse{T}"/> of the list of <see cref="SharedRoleTree"/>.</returns>
        public FlowServerResponse<IEnumerable<SharedRoleTree>> GetRoleTrees(Guid sittingKey, TimeMeasurement timeMeasurement)
        {
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                             { "SITTING_KEY", sittingKey.ToShortGuid() }
                                                         };

            return Get<IEnumerable<SharedRoleTree>>("GetRoleTrees", queryString);
        }

        /// <summary>
        /// Method gets list of public user information
        /// </summary>
        /// <param name="sittingKey">Sitting globally unique key.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerResponse{T}"/> of the list of <see cref="SharedPublicUserInformation"/></returns>
        public FlowServerResponse<IEnumerable<SharedPublicUserInformation>> GetPublicUserInformation(Guid sittingKey, TimeMeasurement timeMeasurement)
        {
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                             { "SITTING_KEY", sittingKey.ToShortGuid() }
                                                         };

            return Get<IEnumerable<SharedPublicUserInformation>>("GetPublicUserInformation", queryString);
        }

        /// <summary>
        /// Method sets user options.
        /// </summary>
        /// <param name="sittingKey">Sitting globally unique key.</param>
        /// <param name="login">User login.</param>
        /// <param name="options">User options.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerVoidResponse"/>.</returns>
        public FlowServerVoidResponse SetUserOptions(Guid sittingKey, string login, SharedUserOptions options, TimeMeasurement timeMeasurement)
        {
            // The login is sent as USER_NAME in the query string, and the options go in the posted
            // body.
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                             { "SITTING_KEY", sittingKey.ToShortGuid() },
                                                             { "USER_NAME", login }
                                                         };

            return PostSerialized("SetUserOptions", queryString, options);
        }

        /// <summary>
        /// Registers log point step.
        /// </summary>
        /// <param name="sittingKey">Sitting globally unique key.</param>
        /// <param name="workflowIdentity">The workflow identity.</param>
        /// <param name="logPoint">The log point.</param>
        /// <param name="timemeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerVoidResponse"/>.</returns>
        public FlowServerVoidResponse RegisterLogPoint(Guid sittingKey, Guid workflowIdentity, SharedLogPoint logPoint, TimeMeasurement timemeasurement)
        {
            // The workflow identity is sent as WORKFLOW_IDENTITY, the same key the event and
            // latest-version calls use.
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                             { "SITTING_KEY", sittingKey.ToShortGuid() },
                                                             { "WORKFLOW_IDENTITY", workflowIdentity.ToShortGuid() }
                                                         };

            return PostSerialized("RegisterLogPoint", queryString, logPoint);
        }

        /// <summary>
        /// Registers start workflow event.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="workflowIdentifier">The workflow identifier.</param>
        /// <param name="workflowEvent">The workflow event.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerVoidResponse"/>.</returns>
        public FlowServerVoidResponse RegisterStartWorkflowEvent(Guid session, Guid workflowIdentifier, SharedWorkflowEvent workflowEvent, TimeMeasurement timeMeasurement)
        {
            // The session parameter is sent under SITTING_KEY, so here session and sitting name
            // the same key.
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                             { "SITTING_KEY", session.ToShortGuid() },
                                                             { "WORKFLOW_IDENTITY", workflowIdentifier.ToShortGuid() }
                                                         };

            return PostSerialized("RegisterStartWorkflowEvent", queryString, workflowEvent);
        }

        /// <summary>
        /// Registers end workflow event.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="workflowIdentifier">The workflow identifier.</param>
        /// <param name="workflowEvent">The workflow event.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerVoidResponse"/>.</returns>
        public FlowServerVoidResponse RegisterEndWorkflowEvent(Guid session, Guid workflowIdentifier, SharedWorkflowEvent workflowEvent, TimeMeasurement timeMeasurement)
        {
            // The start and end events differ only in their action name; the key set and body type
            // are the same.
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                             { "SITTING_KEY", session.ToShortGuid() },
                                                             { "WORKFLOW_IDENTITY", workflowIdentifier.ToShortGuid() }
                                                         };

            return PostSerialized("RegisterEndWorkflowEvent", queryString, workflowEvent);
        }

        /// <summary>
        /// Method requests a piece of help for the running execution.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="request">The request.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerResponse{T}"/> where <c>T =</c> <see cref="string"/>.</returns>
        public FlowServerResponse<string> RequestHelp(Guid session, SharedHelpRequest request, TimeMeasurement timeMeasurement)
        {
            // Unlike the other posts that return nothing, this one expects a string result from
            // the server.
            Dictionary<string, string> queryString = new Dictionary<string, string> { { "SITTING_KEY", session.ToShortGuid() } };
            return PostSerialized<string>("RequestHelp", queryString, request);
        }

        /// <summary>
        /// Method deletes a piece of help request.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="handoverIdentifier">The handover identifier.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerVoidResponse"/>.</returns>
        public FlowServerVoidResponse DeleteHelp(Guid session, Guid handoverIdentifier, TimeMeasurement timeMeasurement)
        {
            Dictionary<string, string> queryString = new Dictionary<string, string> { { "SITTING_KEY", session.ToShortGuid() } };
            // The handover identifier itself is the serialized body, not a query value.
            return PostSerialized("DeleteHelp", queryString, handoverIdentifier);
        }

        /// <summary>
        /// Method gets suitcases.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerResponse{T}"/> of the collection of the <see cref="SharedSuitcase"/> instances.</returns>
        public FlowServerResponse<IEnumerable<SharedSuitcase>> GetSuitcases(Guid session, TimeMeasurement timeMeasurement)
        {
            Dictionary<string, string> queryString = new Dictionary<string, string> { { "SITTING_KEY", session.ToShortGuid() } };
            return Get<IEnumerable<SharedSuitcase>>("GetSuitcases", queryString);
        }

        /// <summary>
        /// Method packs suitcase.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="suitcaseIdentifier">The suitcase identifier.</param>
        /// <param name="externalCredentials">The list of external credentials.</param>
        /// <param name="allowSQLiteTables">Allow SQLite Tables.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerResponse{T}"/> of the <see cref="SharedSuitcaseInstance"/>.</returns>
        public FlowServerResponse<SharedSuitcaseInstance> PackSuitcase(Guid session, Guid suitcaseIdentifier, IEnumerable<SharedExternalCredential> externalCredentials, bool allowSQLiteTables, TimeMeasurement timeMeasurement)
        {
            // The packing request goes in the body; the sitting key is the only query value.
            Dictionary<string, string> queryString = new Dictionary<string, string> { { "SITTING_KEY", session.ToShortGuid() } };
            SharedSuitcasePackingRequest request = new SharedSuitcasePackingRequest
            {
                SuitcaseIdentifier = suitcaseIdentifier,
                AdditionalCredentials = externalCredentials.ToList(),
                AllowSQLiteTables = allowSQLiteTables
            };

            return PostSerialized<SharedSuitcaseInstance>("PackSuitcase", queryString, request);
        }

        /// <summary>
        /// Method gets suitcase treasure.
        /// </summary>
        /// <param name="session">The session guid.</param>
        /// <param name="suitcaseId">The suitcase guid.</param>
        /// <param name="suitcaseInstanceId">The suitcase instance guid.</param>
        /// <param name="treasureId">The treasure guid.</param>
        /// <param name="writer">A stream writter callback.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerResponse{T}"/> containing the <see cref="Treasure"/> instance.</returns>
        public FlowServerResponse<Treasure> GetSuitcaseTreasure(Guid session, Guid suitcaseId, Guid suitcaseInstanceId, Guid treasureId, Action<Stream> writer, TimeMeasurement timeMeasurement)
        {
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                                 { "SITTING_KEY", session.ToShortGuid() }, 
                                                                 { "SUITCASE_ID", suitcaseId.ToShortGuid() },
                                                                 { "SUITCASE_INSTANCE_ID", suitcaseInstanceId.ToShortGuid() },
                                                                 { "TREASURE_GUID", treasureId.ToShortGuid() }, 
                                                         };

            // As in GetTreasure, failures are checked before the response is passed to the writer,
            // and the result again carries only the requested identifier.
            using (RemoteResponse response = RemoteChannel.Get("GetSuitcaseTreasure", queryString))
            {
                if (response.FailureInResponseBody)
                    return DeserializeResponse<FlowServerResponse<Treasure>>(response);

                if (!response.IsSuccessStatusCode)
                    return new FlowServerResponse<Treasure>(new FlowServerFailure { IsUserError = false, Reason = FlowServerFailureReason.ServerCrush, DetailText = "Download failed." });

                // The writer must consume the stream before the using block disposes the response.
                writer.Invoke(response.ResponseBody);
                return new Treasure(treasureId);
            }
        }

        /// <summary>
        /// Method gets the latest version.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="workflowIdentity">The workflow identity.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerResponse{T}"/>.</returns>
        public FlowServerResponse<SharedWorkflowHeader> GetLatestVersion(Guid session, Guid workflowIdentity, TimeMeasurement timeMeasurement)
        {
            // Returns the header of the newest version known to the server for this workflow
            // identity.
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                             { "SITTING_KEY", session.ToShortGuid() },
                                                             { "WORKFLOW_IDENTITY", workflowIdentity.ToShortGuid() },
                                                         };

            return Get<SharedWorkflowHeader>("GetLatestVersion", queryString);
        }

        /// <summary>
        /// Method gets execution help request updated properties.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="ids">The ids.</param>
        /// <param name="timeMeasurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerResponse{T}"/> where <c>T =</c> <see cref="Dictionary{TKey, TValue}"/>, <c>TKey =</c> <see cref="Guid"/>, <c>TValue =</c> <see cref="SharedHelpRequestUpdatedProperties"/>.</returns>
        public FlowServerResponse<Dictionary<Guid, SharedHelpRequestUpdatedProperties>> GetExecutionHelpRequestUpdatedProperties(Guid session, IEnumerable<Guid> ids, TimeMeasurement timeMeasurement)
        {
            // Identities use Guid.ToString's default hyphenated form, not the short form used for
            // SITTING_KEY, so the server has to parse both forms. Two ids give 36 + 1 + 36 = 73
            // characters, and an empty sequence sends an empty IDENTITIES value. A null sequence
            // throws in Select before any request is made.
            string joinedIds = String.Join(",", ids.Select(guid => guid.ToString()).ToArray());
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                             { "IDENTITIES", joinedIds },
                                                             { "SITTING_KEY", session.ToShortGuid() }
                                                         };

            return Get<Dictionary<Guid, SharedHelpRequestUpdatedProperties>>("GetExecutionHelpRequestUpdatedProperties", queryString);
        }

        /// <summary>
        /// Deletes the help on session close.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="handoverIdentifier">The handover identifier.</param>
        /// <param name="measurement">Time measurement instance.</param>
        /// <returns>Instance of the <see cref="FlowServerVoidResponse"/>.</returns>
        public FlowServerVoidResponse DeleteHelpOnSessionClose(Guid session, Guid handoverIdentifier, TimeMeasurement measurement)
        {
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                             { "SITTING_KEY", session.ToShortGuid() }
                                                         };

            // Same body and keys as DeleteHelp; only the action name differs, so the server can
            // tell a session-close removal from an explicit one.
            return PostSerialized("DeleteHelpOnSessionClose", queryString, handoverIdentifier);
        }

        /// <summary>
        /// Gets the application package ID for a given workflow.
        /// </summary>
        /// <param name="sitting">Sitting to perform the request on.</param>
        /// <param name="workflowVersion">The workflow version.</param>
        /// <param name="measurement">Time measurement instance.</param>
        /// <returns>The GUID of the application package, zero if unknown.</returns>
        public FlowServerResponse<Guid> GetApplicationPackageIdFromWorkflowVersion(Guid sitting, Guid workflowVersion, TimeMeasurement measurement)
        {
            // The workflow version is sent as WORKFLOW_VERSION, matching GetSerializedWorkflow and
            // StartProcess.
            Dictionary<string, string> queryString = new Dictionary<string, string>
                                                         {
                                                             { "SITTING_KEY", sitting.ToShortGuid() },
                                                             { "WORKFLOW_VERSION", workflowVersion.ToShortGuid() }
                                                         };
            // The action name is shorter than the method name, so searching the server for the
            // method name will not find it.
            return Get<Guid>("GetApplicationPackageId", queryString);
        }
    }
}

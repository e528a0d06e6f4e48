/*
 * Declares the asynchronous administration calls of a flow server: listing and saving server
 * objects and folders, creating, committing, reverting and publishing object versions,
 * distributing versions, schedule settings, connector and role lookups, and user queries. Every
 * operation takes a TToken value as its first argument and resolves to a FlowServerResponse that
 * wraps its actual result, so callers unwrap that response rather than receiving bare values. Most
 * results are Tasks; one operation uses a ValueTask and passes its data through a caller-supplied
 * stream delegate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

namespace ElbeRix.Flow.Communication.Interfaces {
	/// <summary>
	/// Because TToken is declared with in (contravariant), an implementation for a broader token
	/// type, such as IWorkflowAdminServer&lt;object&gt;, can be assigned where an
	/// IWorkflowAdminServer&lt;string&gt; is expected; TToken may therefore appear only in input
	/// positions, which every member here keeps.
	/// </summary>
	public interface IWorkflowAdminServer<in TToken> : IFlowServerGateway {
		#region Workflow Server Object Handling

		Task<FlowServerResponse<IEnumerable<SharedFlowServerObject>>> GetServerObjects(TToken sitting);

		Task<FlowServerResponse<IEnumerable<SharedFlowServerFolder>>> GetServerFolders(TToken sitting);

		Task<FlowServerResponse<SharedFlowServerObject>> GetServerObjectOrNull(TToken sitting, Guid objectIdentity, bool withArchiveVersions);

		Task<FlowServerResponse<SharedFlowServerObjectWrapper>> GetServerObjectFromVersionIdentity(TToken sitting, Guid versionIdentity);

		/// <summary>
		/// The bool? payload, used by many members here, can hold true, false or no value, so
		/// callers must handle null before reading it as a plain flag.
		/// </summary>
		Task<FlowServerResponse<bool?>> SaveServerObject(TToken sitting, SharedFlowServerObject sharedFlowServerObject);

		/// <summary>
		/// Here the data is passed as a single string, the same type GetServerObjectVersionData
		/// returns, whereas DistributeVersionData moves data through a stream delegate instead.
		/// </summary>
		Task<FlowServerResponse<bool?>> CreateServerObjectWithVersionData(TToken sitting, SharedFlowServerObject sharedFlowServerObject, string data);

		Task<FlowServerResponse<SharedFlowServerObjectVersion>> CreateServerObjectVersion(TToken sitting, Guid objectIdentity, Guid versionIdentifierOrEmpty, Guid sourceVersionIdentityOrEmpty, bool forceToCreate);

		Task<FlowServerResponse<SharedFlowServerObjectVersion>> CommitServerObjectVersion(TToken sitting, Guid versionIdentity, string commitMessage);

		Task<FlowServerResponse<bool?>> UpdateServerObjects(TToken sitting, List<SharedFlowServerObject> sharedFlowServerObjects);

        Task<FlowServerResponse<IEnumerable<SharedFlowServerObjectVersion>>> GetAllVersions(TToken sitting, Guid objectIdentity);

		Task<FlowServerResponse<SharedFlowServerObjectVersion>> GetVersionOrNull(TToken sitting, Guid objectIdentity, Guid version);

		Task<FlowServerResponse<bool?>> SaveServerFolder(TToken sitting, SharedFlowServerFolder folder);

		Task<FlowServerResponse<bool?>> RemoveServerObjectFolder(TToken sitting, SharedFlowServerFolder folder);

		Task<FlowServerResponse<bool?>> SaveServerObjectVersionData(TToken sitting, SharedFlowServerVersionData versionData);

		Task<FlowServerResponse<bool?>> SaveServerObjectVersionMetaData(TToken sitting, SharedFlowServerObjectVersion versionObject);

        Task<FlowServerResponse<bool?>> RevertServerObjectVersion(TToken sitting, Guid versionIdentity);

		Task<FlowServerResponse<string>> GetServerObjectVersionData(TToken sitting, Guid versionIdentifier);

		Task<FlowServerResponse<bool?>> PublishServerObject(TToken sitting, SharedFlowServerObjectPublication serverObjectPublication);

		Task<FlowServerResponse<bool?>> UnpublishServerObject(TToken sitting, Guid versionIdentifier);

		Task<FlowServerResponse<List<SharedConnectorSpecies>>> GetConnectorSpecies(TToken sitting);

		Task<FlowServerResponse<List<SharedDesignerConnector>>> GetConnectors(TToken sitting);

		Task<FlowServerResponse<List<SharedEventConfiguration>>> GetEventConfigurations(TToken sitting);

		Task<FlowServerResponse<List<SharedRoleTree>>> GetRoleTrees(TToken sitting);

		Task<FlowServerResponse<List<SharedCustomProperty>>> GetCustomProperties(TToken sittingKey);

		/// <summary>
		/// The only member that accepts a CancellationToken, so it is the only call here a caller
		/// can cancel through the contract; its result is PackedContent wrapped in the response.
		/// </summary>
		Task<FlowServerResponse<PackedContent>> ExecuteAdHocConnectorTaskAsync(TToken sitting, SharedAdHocConnectorTask task, CancellationToken cancellationToken);

		Task<FlowServerResponse<IEnumerable<SharedUserProfile>>> GetUsersByType(TToken sittingKey, SharedUserType type);

		Task<FlowServerResponse<bool?>> DistributeVersion(TToken sitting, Guid serverObjectId, Guid versionId, string comment);

		/// <summary>
		/// The only member returning a ValueTask, which, like any ValueTask, should be awaited once
		/// and not stored for reuse; it takes an asynchronous delegate that receives a Stream, and
		/// its response carries only a bool?, so the data itself is not part of the returned
		/// result.
		/// </summary>
		ValueTask<FlowServerResponse<bool?>> DistributeVersionData(TToken sitting, Guid versionId, Func<Stream, ValueTask> streamIoOperation);

		Task<FlowServerResponse<SharedFlowServerObjectScheduleConfiguration>> GetScheduleConfiguration(TToken sitting, Guid serverObjectIdentifier);

		Task<FlowServerResponse<bool?>> SaveScheduleConfiguration(TToken sitting, SharedFlowServerObjectScheduleConfiguration scheduleConfiguration);

		Task<FlowServerResponse<bool?>> RunMachineFlowAsync(TToken sittingKey, Guid serverObjectIdentifier, string machineUser);

		Task<FlowServerResponse<SharedUltimateOpenIdConfiguration>> GetOpenIdConfiguration(TToken sittingKey);

		Task<FlowServerResponse<Guid>> GetApplicationPackageId(TToken sittingKey, Guid workflowVersion);

		Task<FlowServerResponse<bool?>> UpdateFlowServerObjectAndWorkflowHeader(TToken sitting, Guid applicationPackageId, SharedFlowServerObject sharedFlowServerObject);

		Task<FlowServerResponse<SharedConnectorTaskUI>> GetConnectorTaskConfigurationUI(TToken sittingKey, Guid connectorId, string login, string role, bool informationOnly);

		Task<FlowServerResponse<SharedDesignerWorkflowHeader>> GetSharedDesignerWorkflowHeader(TToken sittingKey, Guid versionIdentifier);

		Task<FlowServerResponse<string>> GetConnectorServiceOperationMetadata(TToken sittingKey, Guid connectorServiceId, Guid connectorId, string login, string role, string request);

		Task<FlowServerResponse<SharedConnectorTaskMigrationResults>> MigrateConnectorTaskAsync(TToken flowSessionSittingKey, Guid toConnectorId, string fromTaskConfig, string fromVersion, string flowSessionLogin);

		#endregion
	}
}

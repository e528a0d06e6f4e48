/*
 * Contract for the administrative side of a flow server, generic in the session token type TToken
 * and built on IFlowServerGateway. Every method takes the token first and a TimeMeasurement last,
 * and wraps its result in FlowServerResponse. Many write operations answer with bool?, so the
 * payload can be true, false or null. The calls cover server objects and folders, object versions,
 * publication, distribution, schedules, machine runs and designer metadata.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication;
using ElbeRix.Framework.Diagnostic;
using System.IO;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Communication.Interfaces
{
    public interface IWorkflowAdminServer<TToken> : IFlowServerGateway
	{
		/// <summary>
		/// Neither listing call takes filter or paging parameters, so each returns whatever
		/// collection the server hands out for this token.
		/// </summary>
		FlowServerResponse<IEnumerable<SharedFlowServerObject>> GetServerObjects(TToken sitting, TimeMeasurement timeMeasurement);
		FlowServerResponse<IEnumerable<SharedFlowServerFolder>> GetServerFolders(TToken sitting, TimeMeasurement timeMeasurement);
		/// <summary>
		/// The OrNull name marks a null payload for an unknown identity, and withArchiveVersions
		/// asks for archived versions as well.
		/// </summary>
		FlowServerResponse<SharedFlowServerObject> GetServerObjectOrNull(TToken sitting, Guid objectIdentity, bool withArchiveVersions, TimeMeasurement timeMeasurement);

        /// <summary>
        /// Resolves an object from one of its version identities rather than from its object
        /// identity, and returns it inside a wrapper type.
        /// </summary>
        FlowServerResponse<SharedFlowServerObjectWrapper> GetServerObjectFromVersionIdentity(TToken sitting, Guid versionIdentity, TimeMeasurement timeMeasurement);
        
        /// <summary>
        /// Takes the object alone, while the variant on the next line also carries version data as
        /// a string.
        /// </summary>
        FlowServerResponse<bool?> SaveServerObject(TToken sitting, SharedFlowServerObject sharedFlowServerObject, TimeMeasurement timeMeasurement);
		FlowServerResponse<bool?> CreateServerObjectWithVersionData(TToken sitting, SharedFlowServerObject sharedFlowServerObject, string data, TimeMeasurement timeMeasurement);

		/// <summary>
		/// As the two OrEmpty names state, Guid.Empty stands for no value, because these Guid
		/// parameters are not nullable; forceToCreate is passed through as a flag.
		/// </summary>
		FlowServerResponse<SharedFlowServerObjectVersion> CreateServerObjectVersion(TToken sitting, Guid objectIdentity, Guid versionIdentifierOrEmpty, Guid sourceVersionIdentityOrEmpty, bool forceToCreate, TimeMeasurement timeMeasurement);
		FlowServerResponse<SharedFlowServerObjectVersion> CommitServerObjectVersion(TToken sitting, Guid versionIdentity, string commitMessage, TimeMeasurement timeMeasurement);
		/// <summary>
		/// This is the batch form: it answers with one bool? for the whole list, not one per
		/// object.
		/// </summary>
		FlowServerResponse<bool?> UpdateServerObjects(TToken sitting, List<SharedFlowServerObject> sharedFlowServerObjects, TimeMeasurement timeMeasurement);

		FlowServerResponse<IEnumerable<SharedFlowServerObjectVersion>> GetAllVersions(TToken sitting, Guid objectIdentity, TimeMeasurement timeMeasurement);
		FlowServerResponse<bool?> SaveServerFolder(TToken sitting, SharedFlowServerFolder folder, TimeMeasurement timeMeasurement);
		FlowServerResponse<bool?> RemoveServerObjectFolder(TToken sitting, SharedFlowServerFolder folder, TimeMeasurement timeMeasurement);
		FlowServerResponse<bool?> SaveServerObjectVersionData(TToken sitting, SharedFlowServerVersionData versionData, TimeMeasurement timeMeasurement);
		FlowServerResponse<bool?> SaveServerObjectVersionMetaData(TToken sitting, SharedFlowServerObjectVersion versionObject, TimeMeasurement timeMeasurement);
		/// <summary>
		/// Reverts by version identity, and the response carries only a bool? with no version
		/// object.
		/// </summary>
		FlowServerResponse<bool?> RevertServerObjectVersion(TToken sitting, Guid versionIdentity, TimeMeasurement timeMeasurement);
		/// <summary>
		/// Version content travels as a string here and in CreateServerObjectWithVersionData, while
		/// SaveServerObjectVersionData takes a SharedFlowServerVersionData.
		/// </summary>
		FlowServerResponse<string> GetServerObjectVersionData(TToken sitting, Guid versionIdentifier, TimeMeasurement timeMeasurement);
		/// <summary>
		/// Publishing takes a publication object but unpublishing takes only a version identifier,
		/// so the two calls differ in their arguments.
		/// </summary>
		FlowServerResponse<bool?> PublishServerObject(TToken sitting, SharedFlowServerObjectPublication serverObjectPublication, TimeMeasurement timeMeasurement);
		FlowServerResponse<bool?> UnpublishServerObject(TToken sitting, Guid versionIdentifier, TimeMeasurement timeMeasurement);

		FlowServerResponse<SharedDesignerServerInfo> GetDesignerServerInfo(TToken sitting, TimeMeasurement timeMeasurement);
		FlowServerResponse<List<SharedCustomProperty>> GetCustomProperties(TToken sittingKey, TimeMeasurement measure);
		FlowServerResponse<PackedContent<TrinketDictionary>> ExecuteAdHocConnectorTask(TToken sitting, SharedAdHocConnectorTask task, TimeMeasurement timeMeasurement);
		FlowServerResponse<IEnumerable<SharedUserProfile>> GetUsersByType(TToken sittingKey, SharedUserType type, TimeMeasurement measure);
		/// <summary>
		/// Names the object, the version and a comment, whereas DistributeVersionData on the next
		/// line gives the caller's callback a Stream for the version data.
		/// </summary>
		FlowServerResponse<bool?> DistributeVersion(TToken sitting, Guid serverObjectId, Guid versionId, string comment, TimeMeasurement timeMeasurement);
        FlowServerResponse<bool?> DistributeVersionData(TToken sitting, Guid versionId, Action<Stream> streamIoOperation, TimeMeasurement timeMeasurement);
		FlowServerResponse<SharedFlowServerObjectScheduleConfiguration> GetScheduleConfiguration(TToken sitting, Guid serverObjectIdentifier, TimeMeasurement measure);
		FlowServerResponse<bool?> SaveScheduleConfiguration(TToken sitting, Guid serverObjectIdentifier, SharedFlowServerObjectScheduleConfiguration scheduleConfiguration, TimeMeasurement measure);
		FlowServerResponse<bool?> RunMachineFlow(TToken sittingKey, Guid serverObjectIdentifier, string machineUser, TimeMeasurement measure);
		FlowServerResponse<IEnumerable<SharedOpenIdConfiguration>> GetOpenIdConfigurations(TToken sittingKey, TimeMeasurement measure);
		/// <summary>
		/// The payload is a non-nullable Guid, unlike the bool? answers used elsewhere in this
		/// contract.
		/// </summary>
		FlowServerResponse<Guid> GetApplicationPackageId(TToken sittingKey, Guid workflowVersion, TimeMeasurement measure);
        FlowServerResponse<bool?> UpdateApplicationPackageIdForFlowServerObject(TToken sitting, Guid identifier, SharedFlowServerObject sharedFlowServerObject, TimeMeasurement timeMeasurement);
    }
}

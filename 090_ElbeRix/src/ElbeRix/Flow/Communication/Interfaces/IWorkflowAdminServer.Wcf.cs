/*
 * Declares the workflow administration contract over a token type. It covers server objects and
 * folders, their versions and version data, publishing and distribution, schedules, user and
 * property lookups, and connector-task UI. Every member takes a TToken first and returns a
 * FlowServerResponse, many of them with a nullable bool.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Elberix.Flow.Communication.DC;
using Elberix.Flow.Communication.DC.Administration;
using Elberix.Flow.Communication.DC.WorkflowAdministration;

namespace Elberix.Flow.Communication.Interfaces
{
    public interface IWorkflowAdminServer<TToken> : IFlowServerGateway
    {
        FlowServerResponse<IEnumerable<SharedFlowServerObject>> GetServerObjects(TToken sitting);

        FlowServerResponse<IEnumerable<SharedFlowServerFolder>> GetServerFolders(TToken sitting);

        FlowServerResponse<SharedFlowServerObject> GetServerObjectOrNull(TToken sitting, Guid objectIdentity, bool withArchiveVersions);

        FlowServerResponse<SharedFlowServerObjectWrapper> GetServerObjectFromVersionIdentity(TToken sitting, Guid versionIdentity);

        FlowServerResponse<bool?> SaveServerObject(TToken sitting, SharedFlowServerObject sharedFlowServerObject);

        FlowServerResponse<bool?> CreateServerObjectWithVersionData(TToken sitting, SharedFlowServerObject sharedFlowServerObject, string data);

        /// <summary>
        /// CommitServerObjectVersion and RevertServerObjectVersion address a version by its Guid
        /// alone, as does GetServerObjectFromVersionIdentity. None of them needs the owning
        /// objectIdentity.
        /// </summary>
        FlowServerResponse<SharedFlowServerObjectVersion> CreateServerObjectVersion(TToken sitting, Guid objectIdentity, Guid versionIdentifierOrEmpty, Guid sourceVersionIdentityOrEmpty, bool forceToCreate);

        FlowServerResponse<SharedFlowServerObjectVersion> CommitServerObjectVersion(TToken sitting, Guid versionIdentity, string commitMessage);

        FlowServerResponse<bool?> UpdateServerObjects(TToken sitting, List<SharedFlowServerObject> sharedFlowServerObjects);

        FlowServerResponse<IEnumerable<SharedFlowServerObjectVersion>> GetAllVersions(TToken sitting, Guid objectIdentity);

        FlowServerResponse<bool?> SaveServerFolder(TToken sitting, SharedFlowServerFolder folder);

        FlowServerResponse<bool?> RemoveServerObjectFolder(TToken sitting, SharedFlowServerFolder folder);

        /// <summary>
        /// Version content and version metadata are saved by separate calls.
        /// SaveServerObjectVersionData takes a SharedFlowServerVersionData, while
        /// SaveServerObjectVersionMetaData takes a whole SharedFlowServerObjectVersion.
        /// </summary>
        FlowServerResponse<bool?> SaveServerObjectVersionData(TToken sitting, SharedFlowServerVersionData versionData);

        FlowServerResponse<bool?> SaveServerObjectVersionMetaData(TToken sitting, SharedFlowServerObjectVersion versionObject);

        FlowServerResponse<bool?> RevertServerObjectVersion(TToken sitting, Guid versionIdentity);

        /// <summary>
        /// Version content comes back as a plain string, the same form that
        /// CreateServerObjectWithVersionData accepts.
        /// </summary>
        FlowServerResponse<string> GetServerObjectVersionData(TToken sitting, Guid versionIdentifier);

        /// <summary>
        /// Publishing takes a full publication object, while UnpublishServerObject needs only a
        /// version identifier.
        /// </summary>
        FlowServerResponse<bool?> PublishServerObject(TToken sitting, SharedFlowServerObjectPublication serverObjectPublication);

        FlowServerResponse<bool?> UnpublishServerObject(TToken sitting, Guid versionIdentifier);

        FlowServerResponse<SharedDesignerServerInfo> GetDesignerServerInfo(TToken sitting);

        FlowServerResponse<List<SharedCustomProperty>> GetCustomProperties(TToken sittingKey);

        FlowServerResponse<PackedContent> ExecuteAdHocConnectorTask(TToken sitting, SharedAdHocConnectorTask task);

        FlowServerResponse<IEnumerable<SharedUserProfile>> GetUsersByType(TToken sittingKey, SharedUserType type);

        /// <summary>
        /// Distribution is split in two calls. DistributeVersion sends the object id, the version
        /// id and a comment. DistributeVersionData passes a versionId with an Action&lt;Stream&gt;
        /// callback for the content.
        /// </summary>
        FlowServerResponse<bool?> DistributeVersion(TToken sitting, Guid serverObjectId, Guid versionId, string comment);

        FlowServerResponse<bool?> DistributeVersionData(TToken sitting, Guid versionId, Action<Stream> streamIoOperation);

        FlowServerResponse<SharedFlowServerObjectScheduleConfiguration> GetScheduleConfiguration(TToken sitting, Guid serverObjectIdentifier);

        FlowServerResponse<bool?> SaveScheduleConfiguration(TToken sitting, Guid serverObjectIdentifier, SharedFlowServerObjectScheduleConfiguration scheduleConfiguration);

        FlowServerResponse<bool?> RunMachineFlow(TToken sittingKey, Guid serverObjectIdentifier, string machineUser);

        FlowServerResponse<SharedUltimateOpenIdConfiguration> GetOpenIdConfiguration(TToken sittingKey);

        /// <summary>
        /// Takes the same input and returns the same type as
        /// IRuntimeServer.GetApplicationPackageIdFromWorkflowVersion: a workflow version Guid in, a
        /// Guid out.
        /// </summary>
        FlowServerResponse<Guid> GetApplicationPackageId(TToken sittingKey, Guid workflowVersion);

        FlowServerResponse<bool?> UpdateFlowServerObjectAndWorkflowHeader(TToken sitting, Guid applicationPackageId, SharedFlowServerObject sharedFlowServerObject);

        FlowServerResponse<SharedConnectorTaskUI> GetConnectorTaskConfigurationUI(TToken sittingKey, Guid connectorId, string login, string role, bool informationOnly);
    }
}

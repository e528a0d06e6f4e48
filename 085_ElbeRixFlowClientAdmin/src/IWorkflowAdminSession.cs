/*
 * Declares the workflow administration surface: browsing server objects and folders, resolving
 * versions and the dependencies between them, editing, committing, reverting, publishing and
 * sharing versions, reading workflow data, and running connector tasks and schedules. Properties
 * and lookups such as ServerObjects, GetServerObjectOrNull and the GetTopVersionDependingOn*
 * overloads are synchronous. Reload, save and server reads are awaitable. Lookups named OrNull
 * return a reference that callers should null-check.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Client.Admin
{
  public interface IWorkflowAdminSession
  {
    IFlowSession FlowSession { get; }

    IConnectorProvider ConnectorProvider { get; }

    IEnumerable<SharedFlowServerObject> ServerObjects { get; }

    IEnumerable<SharedFlowServerFolder> ServerFolders { get; }

    List<Guid> SubscriptionFolderIdentifiersWithUpdate { get; }

    void InvalidateWorkflowCache(Guid workflowVersionId);

    SharedFlowServerObjectVersion GetLoadedServerVersionOrNull(Guid versionIdentifier);

    SharedFlowServerObjectVersion GetLatestVersionOrNull(Guid objectIdentifier);

    string GetWorkflowName(Guid objectIdentifier);
    string GetWorkflowDefaultTitle(Guid objectIdentifier, string primaryLanguage);

    string GetWorkflowImageString(Guid objectIdentifier);

    SharedFlowServerObject GetServerObjectOrNull(Guid identifier);

    IEnumerable<SharedFlowServerObject> GetServerObjectsDependingOnVersion(Guid versionIdentifier);

    /// <summary>
    /// This overload returns a sequence, while the two below check against one specific object,
    /// given either as Guids or as server objects, and return a single version.
    /// </summary>
    IEnumerable<SharedFlowServerObjectVersion> GetTopVersionDependingOnObject(Guid identifier);

    SharedFlowServerObjectVersion GetTopVersionDependingOnObject(Guid identifier, Guid identifierToCheck);

    SharedFlowServerObjectVersion GetTopVersionDependingOnObject(SharedFlowServerObject serverObject,
      SharedFlowServerObject serverObjectToCheck);

    IEnumerable<SharedFlowServerObjectVersion> GetTopVersionDependingOnVersion(Guid versionIdentifier);

    /// <summary>
    /// Two reload variants each take a silent flag; ReloadServerFolders below takes the same flag.
    /// </summary>
    Task ReloadServerObjects(bool silent);
    Task ReloadOnlyServerObjects(bool silent);
    Task<bool> SaveServerObject(SharedFlowServerObject serverObject);

    Task<bool> CreateServerObjectWithTemplate(SharedFlowServerObject serverObject, string template);

    Task<bool> RemoveFolderObject(SharedFlowServerFolder folderObject);
    Task<bool> SaveServerFolder(SharedFlowServerFolder serverFolder);
    Task<bool> UpdateServerObjects(List<SharedFlowServerObject> objects);

    /// <summary>
    /// The version id may be Guid.Empty, as its name says; the new version is derived from
    /// sourceVersionIdentifier, and force is passed through unchanged.
    /// </summary>
    Task<SharedFlowServerObjectVersion> CreateNewObjectVersion(SharedFlowServerObject serverObject,
      Guid versionIdOrEmpty,
      Guid sourceVersionIdentifier, bool force);

    Task<List<SharedFlowServerObjectVersion>> GetAllVersions(Guid objectIdentifier, bool silent);

    Task<SharedFlowServerObjectVersion> GetSpecificVersionOrNull(Guid objectIdentifier, Guid version, bool silent);
    Task<IEnumerable<SharedUserProfile>> GetPublicUsers();
    Task<IEnumerable<SharedUserProfile>> GetMachineUsers();

    Task<bool?> SaveServerObjectDataToVersion(SharedFlowServerVersionData versionData,
      bool silent);

    /// <summary>
    /// A flagless counterpart to the call above, which takes silent as an explicit argument.
    /// </summary>
    Task<bool?> SilentSaveServerObjectDataToVersion(SharedFlowServerVersionData versionData);

    Task<SharedFlowServerObjectVersion> CommitCurrentVersion(Guid versionIdentifier, string message);

    Task<bool?> RevertCurrentVersion(Guid versionIdentifier);

    Task<bool> Publish(SharedFlowServerObjectVersion version, SharedDesignerWorkflowHeader workflowHeader,
      string workflowData, string connectorTaskData);

    Task<bool> Unpublish(SharedFlowServerObjectVersion version);

    /// <summary>
    /// Reads workflow data by version object, while the overload below reads it by identifier plus
    /// a committedVersion choice; both default silentFailure to false.
    /// </summary>
    Task<string> GetWorkflowData(SharedFlowServerObjectVersion version, bool silentFailure = false);

    Task<string> GetWorkflowData(Guid versionIdentifier, bool committedVersion, bool silentFailure = false);
    Task<List<SharedDesignerConnector>> GetConnectors();
    Task<List<SharedConnectorSpecies>> GetConnectorSpecies();
    Task<List<SharedRoleTree>> GetRoleTrees();
    Task<List<SharedEventConfiguration>> GetEventConfigurations();

    /// <summary>
    /// Callers who omit silentFailure get the default of false.
    /// </summary>
    Task<SharedFlowServerObject> GetServerObjectFromVersionIdentifier(Guid versionIdentifier,
      bool silentFailure = false);

    Task<SharedFlowServerObjectVersion> GetServerVersion(Guid versionIdentifier);

    /// <summary>
    /// This overload exposes the silentFailure flag that the one-argument GetServerVersion omits.
    /// </summary>
    Task<SharedFlowServerObjectVersion> GetServerVersion(Guid versionIdentifier, bool silentFailure);

    Task<IEnumerable<SharedFlowServerObjectVersion>> GetServerVersions(IEnumerable<Guid> versionIdentifiers);

    Task<SharedFlowServerObjectVersion> GetServerVersionFromObject(SharedFlowServerObject serverObject,
      Guid versionIdentifier, bool silentFailure);

    Task<bool> CreateNewFolder(SharedFlowServerFolder folder);

    Task<bool> SaveVersionMetaData(SharedFlowServerObjectVersion versionObject);

    Task<string> GetLatestWorkflowData(Guid serverObjectIdentity);

    /// <summary>
    /// The workflow is identified by identity and version, the step by its designer label; an input
    /// TrinketDictionary and an ITreasurer go in, and a TrinketDictionary comes back.
    /// </summary>
    Task<TrinketDictionary> ExecuteConnectorTaskAsync(
      Guid workflowIdentity,
      Guid workflowVersion,
      string machineStepDesignerLabel,
      Engine.Model.Machine.ConnectorTask connectorTask,
      TrinketDictionary toTrinketDictionary, ITreasurer treasurer);

    /// <summary>
    /// The shared content is passed as a raw byte array together with a comment.
    /// </summary>
    Task<bool> ShareVersion(Guid serverObject, Guid versionIdentifier, string comment, byte[] content);

    Task<SharedFlowServerObjectScheduleConfiguration> GetScheduleConfiguration(Guid serverObjectIdentifier);

    Task<bool> SaveScheduleConfiguration(SharedFlowServerObjectScheduleConfiguration scheduleConfiguration);

    /// <summary>
    /// The machine user is given as a string alongside the server object identifier.
    /// </summary>
    Task<bool> RunMachineFlowAsync(Guid serverObjectIdentifier, string machineUser);

    Task<Guid> GetApplicationPackageId(Guid workflowVersion);

    Task ReloadServerFolders(bool silent);

    Task UpdateFlowServerObjectAndWorkflowHeader(Guid applicationPackageId, SharedFlowServerObject fso);

    Task<SharedConnectorTaskUI> GetConnectorTaskConfigurationUI(Guid connectorId, bool informationOnly);

    Task<SharedDesignerWorkflowHeader> GetSharedDesignerWorkflowHeader(Guid versionIdentifier);

    Task<string> GetConnectorServiceOperationMetadata(Guid connectorServiceId, Guid connectorId, string request);

    /// <summary>
    /// The source task configuration and its version are plain strings, and the target connector is
    /// addressed by Guid.
    /// </summary>
    Task<SharedConnectorTaskMigrationResults> MigrateConnectorTaskAsync(Guid toConnectorId, string fromTaskConfig, string fromVersion);
    void BypassServer(IWorkflowAdminServer<Guid> bypassServer, ExceptionHandlerServerBusState serverBusState);
  }
}

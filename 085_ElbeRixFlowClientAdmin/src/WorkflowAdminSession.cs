using ElbeRix.Flow.Client.Admin.Providers;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;


using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using ElbeRix.Flow.Client.Admin.Remote;

namespace ElbeRix.Flow.Client.Admin
{
    public class WorkflowAdminSession : IWorkflowAdminSession
    {
        //the flow 4 session
        private readonly IFlowSession flowSession;

        //the current server
        private IWorkflowAdminServer<Guid> workflowAdminServer;

        //the current exception handler
        private ExceptionHandlerBus<IWorkflowAdminServer<Guid>> serverBus;

        //the server objects
        private Dictionary<Guid, SharedFlowServerObject> serverObjects = new Dictionary<Guid, SharedFlowServerObject>();

        //the server folders
        private List<SharedFlowServerFolder> serverFolders = new List<SharedFlowServerFolder>();
        /// <summary>
        /// Holds workflow data per version identifier. GetWorkflowData only reads and fills it for
        /// committed versions, while SaveServerObjectDataToVersion writes every saved version into
        /// it. Concurrent because it is touched from async continuations.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, string> workflowDataCache = new ConcurrentDictionary<Guid, string>();

        /// <summary>
        /// Public and mutable; nothing in this class adds to or reads this list.
        /// </summary>
        public List<Guid> SubscriptionFolderIdentifiersWithUpdate { get; } = new List<Guid>();

        /// <summary>
        /// initializes the admin session
        /// </summary>
        /// <param name="flowSession">the flow session</param>
        /// <param name="exceptionHandlerServerServerBusState"></param>
        public WorkflowAdminSession(IFlowSession flowSession, ExceptionHandlerServerBusState exceptionHandlerServerServerBusState)
        {
            // The session must hold a FlowClient with a channel and serializer; the bus wraps
            // every server call from here on.
            this.flowSession = flowSession;
            this.workflowAdminServer = new RemoteWorkflowAdminServer(this.flowSession.FlowClient.CreateRemoteChannel(), this.flowSession.FlowClient.Serializer);
            this.serverBus = new ExceptionHandlerBus<IWorkflowAdminServer<Guid>>(this.workflowAdminServer, this.flowSession.Translations, exceptionHandlerServerServerBusState);
            this.ConnectorProvider = new AdminSessionConnectorProvider(this);
        }

        public IConnectorProvider ConnectorProvider { get; }

        /// <summary>
        /// gets the flow session
        /// </summary>
        public IFlowSession FlowSession => this.flowSession;

        /// <summary>
        /// gets all the server objects
        /// </summary>
        public IEnumerable<SharedFlowServerObject> ServerObjects => this.serverObjects.Values;

        /// <summary>
        /// gets all the back end file systems
        /// </summary>
        public IEnumerable<SharedFlowServerFolder> ServerFolders => this.serverFolders;

        public void InvalidateWorkflowCache(Guid workflowVersionId)
        {
            // Dropping an absent key is a no-op, so this can be called for any version identifier.
            this.workflowDataCache.TryRemove(workflowVersionId, out _);
        }

        /// <summary>
        /// reloads all the <see cref="SharedFlowServerObject"/>s 
        /// </summary>
        /// <returns>a task to wait on</returns>
        public async Task ReloadOnlyServerObjects(bool silent)
        {
            var flowServerObjects = await RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.GetServerObjects(this.flowSession.SittingKey), measurement, this.serverBus.LastCallHadError || silent));

            // A failed or empty call leaves an empty dictionary rather than null, so ServerObjects
            // and GetServerObjectOrNull can be used without null checks. The whole map is
            // replaced, never merged, so objects missing from the answer vanish from the local
            // cache.
            serverObjects = flowServerObjects?.ToDictionary(o => o.Identifier) ?? new Dictionary<Guid, SharedFlowServerObject>();
        }
        public async Task ReloadServerObjects(bool silent)
        {
            // Folders are loaded first; a folder failure sets LastCallHadError, which then makes
            // the object call below silent as well.
            await ReloadServerFolders(silent);

            var flowServerObjects = await RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.GetServerObjects(this.flowSession.SittingKey), measurement, this.serverBus.LastCallHadError || silent));

            this.serverObjects = flowServerObjects?.ToDictionary(o => o.Identifier) ?? new Dictionary<Guid, SharedFlowServerObject>();

            // Custom properties and connectors are only reloaded when the object call succeeded,
            // so a dead server does not raise a chain of further errors.
            if (!this.serverBus.LastCallHadError)
            {
                await ConnectorProvider.ReloadCustomProperties(serverBus.LastCallHadError || silent);
                await ConnectorProvider.ReloadConnectors(serverBus.LastCallHadError || silent, true);
            }

            // The OpenID configuration is always fetched, even after an error, and always
            // silently; a failed call may pass null to SetOpenIdConfiguration.
            this.FlowSession.SetOpenIdConfiguration(await GetOpenIdConfiguration(true));
        }
     

        /// <summary>
        /// Save a <see cref="SharedFlowServerObject"/> to the backend.
        /// </summary>
        /// <param name="serverObject">The object to save.</param>
        /// <returns>a task to wait on</returns>
        public async Task<bool> SaveServerObject(SharedFlowServerObject serverObject)
        {
            var returnValue = await RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.SaveServerObject(this.flowSession.SittingKey, serverObject), measurement));

            // TryCallAsync gives a nullable bool; null from a failed call and false both map to
            // false.
            return returnValue == true;
        }

        public async Task<bool> CreateServerObjectWithTemplate(SharedFlowServerObject serverObject, string template)
        {
            var returnValue = await RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.CreateServerObjectWithVersionData(this.flowSession.SittingKey, serverObject, template), measurement));

            return returnValue == true;
        }

        /// <summary>
        /// Removes a <see cref="SharedFlowServerFolder"/> from the backend.
        /// </summary>
        /// <param name="folderObject">The folder object to remove.</param>
        /// <returns>a task to wait on</returns>
        public async Task<bool> RemoveFolderObject(SharedFlowServerFolder folderObject)
        {
            var returnValue = await RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.RemoveServerObjectFolder(this.flowSession.SittingKey, folderObject), measurement));

            return returnValue == true;
        }

        /// <summary>
        /// Save a <see cref="SharedFlowServerFolder"/> to the backend.
        /// </summary>
        /// <param name="serverFolder">The object to save.</param>
        /// <returns>a task to wait on</returns>
        public async Task<bool> SaveServerFolder(SharedFlowServerFolder serverFolder)
        {
            var returnValue = await RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.SaveServerFolder(this.flowSession.SittingKey, serverFolder), measurement));

            return returnValue == true;
        }

        /// <summary>
        /// Updates a collection of <see cref="SharedFlowServerObject"/> in one roundtrip to the backend.
        /// </summary>
        /// <param name="objects">The objects to update</param>
        /// <returns>a task to wait on</returns>
        public async Task<bool> UpdateServerObjects(List<SharedFlowServerObject> objects)
        {
            var returnValue = await RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (s, measure) => s.UpdateServerObjects(this.flowSession.SittingKey, objects), measurement));

            return returnValue == true;
        }

        /// <summary>
        /// Creates a new version object for a <see cref="SharedFlowServerObject"/>.
        /// </summary>
        /// <param name="serverObject">The server object.</param>
        /// <param name="versionIdOrEmpty">The version identifier or an empty guid if the server is allowed to create the id for us.</param>
        /// <param name="sourceVersionIdentifier">if not Guid.Empty then copy this version and use it as a base</param>
        /// <param name="force">force the version and stash working directory changes</param>
        /// <returns>a task to wait on</returns>
        public Task<SharedFlowServerObjectVersion> CreateNewObjectVersion(SharedFlowServerObject serverObject, Guid versionIdOrEmpty, Guid sourceVersionIdentifier, bool force)
        {
            return RootTimeMeasurement.MeasureAsync(
                measurement => this.serverBus.TryCallAsync(
                    (s, measure) => s.CreateServerObjectVersion(this.flowSession.SittingKey, serverObject.Identifier, versionIdOrEmpty, sourceVersionIdentifier, force), measurement));
        }

        /// <summary>
        /// Gets the latest version for the server object or null if not existing
        /// </summary>
        /// <param name="objectIdentifier">the object identifier</param>
        /// <returns>the latest object or null</returns>
        public SharedFlowServerObjectVersion GetLatestVersionOrNull(Guid objectIdentifier)
        {
            var serverObject = GetServerObjectOrNull(objectIdentifier);
            // A work-in-progress version takes precedence over any higher numbered committed
            // version.
            var workingVersion = serverObject?.Versions.FirstOrDefault(v => v.State == ServerObjectVersionState.WorkInProgress);
            if (workingVersion == null)
            {
                if (serverObject == null)
                {
                    return null;
                }

                // Without a work-in-progress version, the highest VersionNumber wins; an object
                // with no versions yields null.
                workingVersion = serverObject.Versions.OrderByDescending(x => x.VersionNumber).FirstOrDefault();
            }

            return workingVersion;
        }

        /// <summary>
        /// Gets all the versions. 
        /// </summary>
        /// <param name="objectIdentifier">The identifier of the server object</param>
        /// <param name="silent">If true then do not alert the user in case of an exception on the workflow server</param>
        /// <returns>A task returning the list of versions</returns>
        public async Task<List<SharedFlowServerObjectVersion>> GetAllVersions(Guid objectIdentifier, bool silent)
        {
            var versions = await RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.GetAllVersions(this.flowSession.SittingKey, objectIdentifier), measurement, silent));

            // ToList gives the caller its own list, so changing it does not touch anything the bus
            // returned. A failed call yields an empty list, never null.
            return (versions ?? new List<SharedFlowServerObjectVersion>()).ToList();
        }

        /// <summary>
        /// Gets the specified version for the server object or null if not existing
        /// </summary>
        /// <param name="objectIdentifier">the object identifier</param>
        /// <param name="version">the version to get</param>
        /// <param name="silent">fail silently</param>
        /// <returns>the latest object or null</returns>
        public async Task<SharedFlowServerObjectVersion> GetSpecificVersionOrNull(Guid objectIdentifier, Guid version, bool silent)
        {
            return await RootTimeMeasurement.MeasureAsync(measurement => serverBus.TryCallAsync(
                (server, measure) => server.GetVersionOrNull(this.flowSession.SittingKey, objectIdentifier, version), measurement, silent));
        }

        /// <summary>
        /// Get a list of all public users.
        /// </summary>
        /// <returns>The list of users</returns>
        public Task<IEnumerable<SharedUserProfile>> GetPublicUsers()
        {
            return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (s, m) => s.GetUsersByType(this.FlowSession.SittingKey, SharedUserType.PublicUser), measurement));
        }

        /// <summary>
        /// Gets all machine users
        /// </summary>
        /// <returns>the list of users</returns>
        public Task<IEnumerable<SharedUserProfile>> GetMachineUsers()
        {
            return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (s, m) => s.GetUsersByType(this.FlowSession.SittingKey, SharedUserType.MachineUser), measurement));
        }

        /// <summary>
        /// Server-side lookup that also finds objects missing from the local cache.
        /// </summary>
        private Task<SharedFlowServerObjectWrapper> GetServerObjectFromVersionIdentifierOrNull(Guid versionIdentifier, bool silentFailure)
        {
            return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.GetServerObjectFromVersionIdentity(this.flowSession.SittingKey, versionIdentifier), measurement, silentFailure));
        }

        /// <summary>
        /// Save the workflow XAML data to the backend.
        /// </summary>
        /// <param name="versionData">The version data to save</param>
        /// <param name="silent">If true then do not alert the user in case of an exception on the workflow server</param>
        /// <returns>a task to wait on</returns>
        public async Task<bool?> SaveServerObjectDataToVersion(SharedFlowServerVersionData versionData, bool silent)
        {
            // The cache is updated only after the server reports a successful save; call
            // InvalidateWorkflowCache to drop it.
          
            var result = await RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                        (server, measure) => server.SaveServerObjectVersionData(this.flowSession.SittingKey, versionData), measurement, silent));
            if (result == true)
            {
                workflowDataCache[versionData.VersionIdentifier] = versionData.Data;
            }

            return result;
        }
        public Task<bool?> SilentSaveServerObjectDataToVersion(SharedFlowServerVersionData versionData)
        {
            return SaveServerObjectDataToVersion(versionData, true);
        }

        /// <summary>
        /// Commits the current version.
        /// </summary>
        /// <param name="versionIdentifier">The version identifier.</param>
        /// <param name="message">The message describing what is committed.</param>
        /// <returns>A task to wait for</returns>
        public Task<SharedFlowServerObjectVersion> CommitCurrentVersion(Guid versionIdentifier, string message)
        {
            return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.CommitServerObjectVersion(this.flowSession.SittingKey, versionIdentifier, message), measurement));
        }

        /// <summary>
        /// Reverts the current version.
        /// </summary>
        /// <param name="versionIdentifier">The version identifier.</param>
        /// <returns>A task to wait for if it is reverted</returns>
        public Task<bool?> RevertCurrentVersion(Guid versionIdentifier)
        {
            return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.RevertServerObjectVersion(this.flowSession.SittingKey, versionIdentifier), measurement));
        }

        // Publish the current version
        public async Task<bool> Publish(SharedFlowServerObjectVersion version, SharedDesignerWorkflowHeader workflowHeader, string workflowData, string connectorTaskData)
        {
            // version is not sent; the publication carries only the header and serialized data.
            var publication = new SharedFlowServerObjectPublication
            {
                SerializedWorkflow = workflowData,
                SerializedConnectorTaskCollection = connectorTaskData,
                WorkflowHeader = workflowHeader
            };

            var result = await RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.PublishServerObject(this.flowSession.SittingKey, publication), measurement));

            return result == true;
        }

        // Unpublish the current version
        public async Task<bool> Unpublish(SharedFlowServerObjectVersion version)
        {
            var result = await RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.UnpublishServerObject(this.flowSession.SittingKey, version.VersionIdentifier), measurement));

            return result == true;
        }

        /// <summary>
        /// Replaces both the server and the bus, so later calls go to bypassServer and error state
        /// starts fresh. The remote server built in the constructor is no longer used. Cached
        /// objects, folders and workflow data are kept.
        /// </summary>
        public void BypassServer(IWorkflowAdminServer<Guid> bypassServer, ExceptionHandlerServerBusState serverBusState)
        {
            this.workflowAdminServer = bypassServer;
            this.serverBus = new ExceptionHandlerBus<IWorkflowAdminServer<Guid>>(this.workflowAdminServer, this.flowSession.Translations, serverBusState);
        }

        /// <summary>
        /// Gets the name of a server server object by identifier.
        /// </summary>
        /// <param name="objectIdentifier">The identifier of the server object</param>
        /// <returns>A string with the name or an error indicator</returns>
        public string GetWorkflowName(Guid objectIdentifier)
        {
            var serverObject = GetServerObjectOrNull(objectIdentifier);

            if (serverObject == null)
            {
                // A fixed display text is returned instead of null, so callers can show the result
                // directly.
                return "Unknown server object";
            }

            return serverObject.MetaData.Name;
        }

        /// <summary>
        /// Gets the default title from application meta data if present or name of a server server object by identifier.
        /// </summary>
        /// <param name="objectIdentifier">The identifier of the server object</param>
        /// <param name="primaryLanguage">The primary language code</param>
        /// <returns>A string with the name or an error indicator</returns>
        public string GetWorkflowDefaultTitle(Guid objectIdentifier, string primaryLanguage)
        {
            var serverObject = GetServerObjectOrNull(objectIdentifier);

            if (serverObject == null)
            {
                return "Unknown server object";
            }

            // ApplicationMetaData is optional; without it or without the key the plain object name
            // is used.
            if (serverObject.MetaData.ApplicationMetaData != null && serverObject.MetaData.ApplicationMetaData.TryGetValue("ApplicationName", out var title))
            {
                return title.FromSimpleString().LanguageOrFirstOrEmptyValue(primaryLanguage);
            }

            return serverObject.MetaData.Name;
        }

        public string GetWorkflowDefaultDescriptionOrEmpty(Guid objectIdentifier, string primaryLanguage, string key)
        {
            var serverObject = GetServerObjectOrNull(objectIdentifier);

            if (serverObject == null)
            {
                // The unknown-object text is returned here too, so callers cannot tell it apart
                // from a real description by emptiness alone.
                return "Unknown server object";
            }

            if (serverObject.MetaData.ApplicationMetaData != null && serverObject.MetaData.ApplicationMetaData.TryGetValue(key, out var description))
            {
                return description.FromSimpleString().LanguageOrFirstOrEmptyValue(primaryLanguage);
            }

            // An existing object with no entry under key gives an empty string.
            return String.Empty;
        }


        public string GetWorkflowImageString(Guid objectIdentifier)
        {
            var serverObject = GetServerObjectOrNull(objectIdentifier);
            // Null-safe throughout; an unknown object gives an empty string rather than the
            // unknown-object text used by the name methods.
            if (serverObject?.MetaData.ApplicationMetaData != null && serverObject.MetaData.ApplicationMetaData.TryGetValue("IconStringName", out var value))
            {
                return value;
            }

            return String.Empty;
        }

        /// <summary>
        /// Gets the workflow data or an empty string if silent failure
        /// </summary>
        /// <param name="version">the identifier</param>
        /// <param name="silentFailure">supress any feedback</param>
        /// <returns></returns>
        public Task<string> GetWorkflowData(SharedFlowServerObjectVersion version, bool silentFailure = false)
        {
            return GetWorkflowData(version.VersionIdentifier, version.IsCommitted(), silentFailure);
        }

        public async Task<string> GetWorkflowData(Guid versionIdentifier, bool committedVersion, bool silentFailure = false)
        {
            // Only committed versions are served from the cache; work-in-progress data is always
            // fetched again because it can still change on the server.
            if (committedVersion && workflowDataCache.TryGetValue(versionIdentifier, out var cachedValue))
            {
                return cachedValue;
            }

            var result = await RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.GetServerObjectVersionData(this.flowSession.SittingKey, versionIdentifier), measurement, silentFailure));

            // A null result, as from a failed or silent call, is not cached, so the next call
            // retries the server.
            if (committedVersion && result != null)
            {
                workflowDataCache[versionIdentifier] = result;
            }

            return result;
        }

        /// <summary>
        /// gets the shared header of the workflow
        /// </summary>
        /// <param name="versionIdentifier">the version</param>
        /// <returns>the header or null</returns>
        public Task<SharedDesignerWorkflowHeader> GetSharedDesignerWorkflowHeader(Guid versionIdentifier)
        {
            return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.GetSharedDesignerWorkflowHeader(this.flowSession.SittingKey, versionIdentifier), measurement));
        }

        /// <summary>
        /// Gets all the designer connectors
        /// </summary>
        /// <returns>the list of connectors</returns>
        public Task<List<SharedDesignerConnector>> GetConnectors()
        {
            return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.GetConnectors(this.flowSession.SittingKey), measurement));
        }

        /// <summary>
        /// gets all connector species
        /// </summary>
        /// <returns>the connector species</returns>
        public Task<List<SharedConnectorSpecies>> GetConnectorSpecies()
        {
            return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.GetConnectorSpecies(this.flowSession.SittingKey), measurement));
        }

        /// <summary>
        /// Gets all the designer role trees
        /// </summary>
        /// <returns>the list of role trees</returns>
        public Task<List<SharedRoleTree>> GetRoleTrees()
        {
            return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.GetRoleTrees(this.flowSession.SittingKey), measurement));
        }

        /// <summary>
        /// Gets all the designer event configurations
        /// </summary>
        /// <returns>the list of event configurations</returns>
        public Task<List<SharedEventConfiguration>> GetEventConfigurations()
        {
            return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.GetEventConfigurations(this.flowSession.SittingKey), measurement));
        }

        /// <summary>
        /// Gets a specific <see cref="SharedFlowServerObject"/> from the local cache.
        /// </summary>
        /// <param name="identifier">The identifier of the server object.</param>
        /// <returns>The server object</returns>
        public SharedFlowServerObject GetServerObjectOrNull(Guid identifier)
        {
            return this.serverObjects.TryGetValue(identifier, out var x) ? x : null;
        }

        /// <summary>
        /// Gets a specific <see cref="SharedFlowServerObject"/> by a child version identifier from the local cache.
        /// </summary>
        /// <param name="versionIdentifier">The version identifier.</param>
        /// <param name="silentFailure"></param>
        /// <returns>A task which will return a server object if it is locally known or there is a unknown but not deleted server object with the specified version identifier.</returns>
        public async Task<SharedFlowServerObject> GetServerObjectFromVersionIdentifier(Guid versionIdentifier, bool silentFailure = false)
        {
            // Local objects are searched first; only when no cached object has this version is the
            // server asked.
            var serverObject = this.ServerObjects.FirstOrDefault(x => x.Versions.Any(v => v.VersionIdentifier == versionIdentifier));
            if (serverObject != null)
            {
                return serverObject;
            }

            var result = await GetServerObjectFromVersionIdentifierOrNull(versionIdentifier, silentFailure);
            // A failed or silent call gives null, as does a wrapper without an object.
            return result?.ServerObjectOrNull;
        }

        /// <summary>
        /// Gets a list of locally present server objects which contain a version which depends on the specified version identifier.
        /// </summary>
        /// <param name="versionIdentifier">The version identifier.</param>
        /// <returns>The list of all server objects containing a version which depends on the specified version identifier.</returns>
        public IEnumerable<SharedFlowServerObject> GetServerObjectsDependingOnVersion(Guid versionIdentifier)
        {
            foreach (var serverObject in this.ServerObjects)
            {
                // An object matches when its work-in-progress or active version depends on the
                // version; only then is its top numbered version checked.
                if (serverObject.Versions.Any(v => (v.State == ServerObjectVersionState.WorkInProgress || v.IsActiveVersion) && v.VersionDependencies.Contains(versionIdentifier)))
                {
                    yield return serverObject;
                    // Skips the top-version check so an object is yielded at most once.
                    continue;
                }

                var topVersion = serverObject.Versions.OrderByDescending(x => x.VersionNumber).FirstOrDefault();
                if (topVersion != null && topVersion.VersionDependencies.Contains(versionIdentifier))
                {
                    yield return serverObject;
                }
            }
        }

        /// <summary>
        /// Gets the top version identifiers on all server objects other than the specified server object which depends on the specified version.
        /// </summary>
        /// <param name="identifier">The server object identifier.</param>
        /// <returns>The list of top version identifiers existing on all server objects other than the specified server object.</returns>
        public IEnumerable<SharedFlowServerObjectVersion> GetTopVersionDependingOnObject(Guid identifier)
        {
            var serverObject = GetServerObjectOrNull(identifier);
            if (serverObject == null)
            {
                return Enumerable.Empty<SharedFlowServerObjectVersion>();
            }

            // The object itself is excluded so its own versions are not reported as depending on
            // it.
            return this.ServerObjects.Where(x => x.Identifier != identifier)
                .Select(so => this.GetTopVersionDependingOnObject(serverObject, so))
                .Where(x => x != null);
        }

        /// <summary>
        /// Gets the top version identifier on the specified server object if the version is depending on the specified version otherwise null.
        /// </summary>
        /// <param name="identifier">The server object identifier.</param>
        /// <param name="identifierToCheck">The server object to check</param>
        /// <returns>The version identifier or null.</returns>
        public SharedFlowServerObjectVersion GetTopVersionDependingOnObject(Guid identifier, Guid identifierToCheck)
        {
            var serverObject = GetServerObjectOrNull(identifier);
            var serverObjectToCheck = GetServerObjectOrNull(identifierToCheck);

            if (serverObject == null || serverObjectToCheck == null)
            {
                return null;
            }

            return this.GetTopVersionDependingOnObject(serverObject, serverObjectToCheck);
        }

        /// <summary>
        /// Gets the top version identifier on the specified server object if the version is depending on the specified version otherwise null.
        /// </summary>
        /// <param name="serverObject">The server object identifier.</param>
        /// <param name="serverObjectToCheck">The server object to check</param>
        /// <returns>The version identifier or null.</returns>
        public SharedFlowServerObjectVersion GetTopVersionDependingOnObject(SharedFlowServerObject serverObject, SharedFlowServerObject serverObjectToCheck)
        {
            // The top version is the work-in-progress one if present, otherwise the highest
            // VersionNumber.
            var topVersionToCheck = serverObjectToCheck.Versions.FirstOrDefault(v => v.State == ServerObjectVersionState.WorkInProgress) ??
                           serverObjectToCheck.Versions.OrderByDescending(x => x.VersionNumber).FirstOrDefault();

            if (topVersionToCheck == null)
            {
                return null;
            }

            // Check if the depended version is there
            if (topVersionToCheck.VersionDependencies.Any(x => serverObject.Versions.Any(v => v.VersionIdentifier == x)) == false)
            {
                return null;
            }

            return topVersionToCheck;
        }

        /// <summary>
        /// Gets the versions which are linked to server objects which depends on a specified version.
        /// </summary>
        /// <param name="versionIdentifier">The version identifier.</param>
        /// <returns>The list of versions from the server objects which depend on the specified version.</returns>
        public IEnumerable<SharedFlowServerObjectVersion> GetTopVersionDependingOnVersion(Guid versionIdentifier)
        {
            foreach (var serverObject in ServerObjects)
            {
                var topVersion = serverObject.Versions.FirstOrDefault(v => v.State == ServerObjectVersionState.WorkInProgress);

                topVersion ??= serverObject.Versions.OrderByDescending(x => x.VersionNumber).FirstOrDefault();

                // The pattern guards against a null top version; VersionDependencies itself must
                // not be null.
                if (topVersion is { VersionDependencies: var serverObjectVersionDependencies } && serverObjectVersionDependencies.Contains(versionIdentifier))
                {
                    yield return topVersion;
                }
            }
        }

        /// <summary>
        /// Gets a server object by version identifier, but only contacts the server if a local match could not be found.
        /// (Useful for Known-But-Not-Deleted cases)
        /// </summary>
        /// <param name="versionIdentifier"></param>
        /// <returns></returns>
        public Task<SharedFlowServerObjectVersion> GetServerVersion(Guid versionIdentifier)
        {
            return GetServerVersion(versionIdentifier, false);
        }

        /// <summary>
        /// Gets a server object by version identifier, but only contacts the server if a local match could not be found.
        /// (Useful for Known-But-Not-Deleted cases)
        /// </summary>
        /// <param name="versionIdentifier"></param>
        /// <param name="silentFailure">suppress any feedback</param>
        /// <returns></returns>
        public async Task<SharedFlowServerObjectVersion> GetServerVersion(Guid versionIdentifier, bool silentFailure)
        {
            // Try a local read
            var loadedVersion = GetLoadedServerVersionOrNull(versionIdentifier);
            // A cached version avoids any server round trip.
            if (loadedVersion != null)
            {
                return loadedVersion;
            }

            // Ask server
            var serverObject = await GetServerObjectFromVersionIdentifier(versionIdentifier, silentFailure);
            // Null object from the lookup makes the next call return null.
            return await GetServerVersionFromObject(serverObject, versionIdentifier, silentFailure);
        }

        public SharedFlowServerObjectVersion GetLoadedServerVersionOrNull(Guid versionIdentifier)
        {
            // Try a local read
            return ServerObjects.SelectMany(x => x.Versions).FirstOrDefault(x => x.VersionIdentifier == versionIdentifier);
        }

        public async Task<IEnumerable<SharedFlowServerObjectVersion>> GetServerVersions(IEnumerable<Guid> versionIdentifiers)
        {
            // Each identifier resolves through the non-silent overload, so each failure may alert
            // the user.
            return await versionIdentifiers.SelectAsync<Guid, SharedFlowServerObjectVersion>(this.GetServerVersion);
        }

        /// <summary>
        /// Get Server Version When Server Object already known
        /// </summary>
        /// <param name="serverObject"></param>
        /// <param name="versionIdentifier"></param>
        /// <returns></returns>
        public async Task<SharedFlowServerObjectVersion> GetServerVersionFromObject(SharedFlowServerObject serverObject, Guid versionIdentifier, bool silentFailure)
        {
            if (serverObject == null)
            {
                return null;
            }

            var serverObjectVersion = serverObject.Versions.FirstOrDefault(v => v.VersionIdentifier == versionIdentifier);
            if (serverObjectVersion != null)
            {
                return serverObjectVersion;
            }

            // The version is fetched when it is not yet in the cached object's list, such as after
            // a new version was created elsewhere.
            return await GetSpecificVersionOrNull(serverObject.Identifier, versionIdentifier, silentFailure);
        }

        /// <summary>
        /// Create a new folder
        /// </summary>
        /// <param name="folder">The folder to create</param>
        /// <returns>True, if the folder could be created</returns>
        public async Task<bool> CreateNewFolder(SharedFlowServerFolder folder)
        {
            var result = await RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.SaveServerFolder(this.flowSession.SittingKey, folder), measurement));

            return result == true;
        }

        /// <summary>
        /// Saves the meta data of a given version to the backend
        /// </summary>
        /// <param name="versionObject">The object to save meta data for</param>
        /// <returns>true, if the meta data could be saved</returns>
        public async Task<bool> SaveVersionMetaData(SharedFlowServerObjectVersion versionObject)
        {
            var result = await RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.SaveServerObjectVersionMetaData(this.flowSession.SittingKey, versionObject), measurement));

            return result == true;
        }

        public Task<string> GetLatestWorkflowData(Guid serverObjectIdentity)
        {
            var latestVersion = GetLatestVersionOrNull(serverObjectIdentity);
            if (latestVersion == null)
            {
                // No cached object or no versions yields an empty string, not null.
                return Task.FromResult(String.Empty);
            }

            return GetWorkflowData(latestVersion);
        }

        internal Task<List<SharedCustomProperty>> GetCustomProperties(bool silent)
        {
            return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.GetCustomProperties(this.flowSession.SittingKey), measurement, silent));
        }

        internal Task<SharedUltimateOpenIdConfiguration> GetOpenIdConfiguration(bool silent)
        {
            return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.GetOpenIdConfiguration(this.flowSession.SittingKey), measurement, silent));
        }

        public async Task<TrinketDictionary> ExecuteConnectorTaskAsync(Guid workflowIdentity, Guid workflowVersion, string machineStepDesignerLabel, ConnectorTask connectorTask, TrinketDictionary arguments, ITreasurer treasurer)
        {
            var packingKit = flowSession.FlowClient.ClientContext;
            var task = new SharedAdHocConnectorTask
            {
                WorkflowId = workflowIdentity,
                WorkflowVersion = workflowVersion,
                DesignerLabel = machineStepDesignerLabel,
                PackedArguments = new PackedContent(packingKit.PackAndWrite(arguments)),
                PackedConnectorTask = new PackedContent(packingKit.PackAndWrite(connectorTask))
            };

            // Ad hoc execution cannot be cancelled from this session.
            var cancellationToken = CancellationToken.None;

            var resultData = await RootTimeMeasurement.MeasureAsync(async measurement => await this.serverBus.TryCallAsync(
                (server, measure) => server.ExecuteAdHocConnectorTaskAsync(flowSession.SittingKey, task, cancellationToken), measurement));

            // Unlike the other calls, a failed execution throws instead of returning null, since
            // there is no usable empty result.
            if (resultData == null)
            {
                throw new Exception("Operation failed. No result from machine step");
            }

            // The treasurer is pushed onto the packing context before unpacking the result.
            return await packingKit.CreatePackingContext()
                .Push(treasurer)
                .ReadAndUnpackAsync<TrinketDictionary>(resultData.Data);
        }

        #region - Asynchronous Calling -

        //Start ShareVersion
        public async Task<bool> ShareVersion(Guid serverObject, Guid versionIdentifier, string comment, byte[] content)
        {
            // Sharing takes two calls: first the version is announced with its comment, then the
            // content is streamed. The second only runs when the first returned true.
            var result = await RootTimeMeasurement.MeasureAsync(measurement =>
                serverBus.TryCallAsync((server, measure) =>
                        server.DistributeVersion(flowSession.SittingKey, serverObject, versionIdentifier, comment),
                    measurement));

            if (true == result)
            {
                return (await RootTimeMeasurement.MeasureAsync(measurement =>
                        serverBus.TryCallAsync(
                            async (server, measure) =>
                            {
                                // Push the binary content into the stream
                                return await server.DistributeVersionData(this.flowSession.SittingKey, versionIdentifier, async stream => await stream.WriteAsync(content, 0, content.Length));
                            }, measurement))).GetValueOrDefault();
            }
            return false;
        }

        /// <summary>
        /// Gets the current schedule configuration for the specified server object.
        /// </summary>
        /// <param name="serverObjectIdentifier">The server object identifier.</param>
        /// <returns>The configuration, if the specified server object has an active schedule, otherwise null.</returns>
        public Task<SharedFlowServerObjectScheduleConfiguration> GetScheduleConfiguration(Guid serverObjectIdentifier)
        {
            return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.GetScheduleConfiguration(this.flowSession.SittingKey, serverObjectIdentifier), measurement));
        }

        /// <summary>
        /// Saves the specified schedule.
        /// </summary>
        /// <param name="scheduleConfiguration">The schedule configuration.</param>
        /// <returns><c>True</c> if the configuration was updated, otherwise <c>false</c>.</returns>
        public async Task<bool> SaveScheduleConfiguration(SharedFlowServerObjectScheduleConfiguration scheduleConfiguration)
        {
            return await RootTimeMeasurement.MeasureAsync(async measurement =>
            {
                var result = await this.serverBus.TryCallAsync(
                    (server, measure) => server.SaveScheduleConfiguration(this.flowSession.SittingKey, scheduleConfiguration), measurement);

                // Mapping to bool happens inside the measurement, so the measured time includes
                // it; null and false both give false.
                return result == true;
            });
        }

        /// <summary>
        /// Schedules a workflow to run at a server.
        /// </summary>
        /// <param name="serverObjectIdentifier">The server object identifier to run.</param>
        /// <param name="machineUser">The login of the machineuser to start the workflow on behalf of, can be empty. As the workflow is running for machineuser and a workflow is always run in context of its initiator, it is not possible to run a workflow as initiator.</param>
        /// <returns>True, if the scheduling was successful, otherwise null</returns>
        public async Task<bool> RunMachineFlowAsync(Guid serverObjectIdentifier, string machineUser)
        {
            return await RootTimeMeasurement.MeasureAsync(async measurement =>
            {
                var result = await this.serverBus.TryCallAsync(
                    (server, measure) => server.RunMachineFlowAsync(this.flowSession.SittingKey, serverObjectIdentifier, machineUser), measurement);

                // Null from a failed call becomes false, not null as the summary says.
                return result == true;
            });
        }

        /// <summary>
        /// Gets the application package identifier for specified workflow version.
        /// </summary>
        /// <param name="workflowVersion">The workflow version.</param>
        /// <returns>The application package identifier.</returns>
        public Task<Guid> GetApplicationPackageId(Guid workflowVersion)
        {
            return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.GetApplicationPackageId(this.flowSession.SittingKey, workflowVersion), measurement));
        }

        public async Task ReloadServerFolders(bool silent)
        {
            var flowServerFolders = await RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.GetServerFolders(this.flowSession.SittingKey), measurement, silent));

            // A failed call leaves an empty folder list; the old list is replaced, not merged.
            this.serverFolders = flowServerFolders != null ? flowServerFolders.ToList() : new List<SharedFlowServerFolder>();
        }

        public Task UpdateFlowServerObjectAndWorkflowHeader(Guid applicationPackageId, SharedFlowServerObject sharedFlowServerObject)
        {
            return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (s, measure) => s.UpdateFlowServerObjectAndWorkflowHeader(this.flowSession.SittingKey, applicationPackageId, sharedFlowServerObject), measurement));
        }

        public Task<SharedConnectorTaskUI> GetConnectorTaskConfigurationUI(Guid connectorId, bool informationOnly)
        {
            return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.GetConnectorTaskConfigurationUI(this.flowSession.SittingKey, connectorId, this.flowSession.Login, "", informationOnly),
                measurement));
        }

        public Task<string> GetConnectorServiceOperationMetadata(Guid connectorServiceId, Guid connectorId, string request)
        {
            return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.GetConnectorServiceOperationMetadata(this.flowSession.SittingKey, connectorServiceId, connectorId, this.flowSession.Login, "", request),
                measurement));
        }

        public Task<SharedConnectorTaskMigrationResults> MigrateConnectorTaskAsync(Guid toConnectorId, string fromTaskConfig, string fromVersion)
        {
            return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
                (server, measure) => server.MigrateConnectorTaskAsync(this.flowSession.SittingKey, toConnectorId, fromTaskConfig, fromVersion, this.flowSession.Login),
                measurement));
        }
        #endregion
    }
}

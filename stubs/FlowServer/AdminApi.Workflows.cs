// Stand-in for the Flow server (part of stubs/FlowServer): the admin client's (085) workflow calls —
// server objects, their versions (created, saved, committed, reverted), publishing, folders, schedules and
// the versions distributed to subscribers. The workflows of --WorkflowFolder are the published versions
// (WorkflowAdminApi.cs); an object the admin client touches is kept in memory from then on, with its
// versions' data. Publishing writes the version's workflow into --WorkflowFolder as {version}.json (and
// its connector tasks as {version}.tasks), so the newest published version is the one the clients' menu,
// GetLatestVersion and GetSerializedWorkflow serve; unpublishing removes those files.
using System.Collections.Concurrent;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.TypeConverters;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using PortalAccessLevel = Elberix.Flow.Client.Portal2.Server.Communication.SharedAccessLevel;

public partial class FlowServerState
{
    private readonly ConcurrentDictionary<Guid, SharedFlowServerObject> adminObjects = new();
    private readonly ConcurrentDictionary<Guid, string> versionData = new();
    private readonly ConcurrentDictionary<Guid, SharedDesignerWorkflowHeader> publishedHeaders = new();
    private readonly ConcurrentDictionary<Guid, SharedFlowServerFolder> serverFolders = new();
    private readonly ConcurrentDictionary<Guid, SharedFlowServerObjectScheduleConfiguration> schedules = new();
    private readonly ConcurrentDictionary<Guid, SharedDistributedVersion> distributed = new();
    private readonly ConcurrentDictionary<Guid, byte[]> distributedData = new();

    private object HandleAdminWorkflows(string apiMethod, FlowCall call)
    {
        Guid ObjectId() => ParseGuid(call["ADMIN_SERVER_OBJECT_ID"]);
        Guid VersionId() => ParseGuid(call["ADMIN_SERVER_OBJECT_VERSION_ID"]);
        object Admin(Func<Sitting, object> then) => WithAdmin(call, then, PortalAccessLevel.AdministerWorkflows);
        return apiMethod switch
        {
            // Read as before by the connector services' workflow import (074): a sitting is enough.
            "WorkflowAdminGetServerObjects" => WithSitting(call, _ => Ok(AdminServerObjects())),
            "WorkflowAdminGetServerObject" => WithSitting(call, _ => WithObject(ObjectId(), o => Ok(o))),
            "WorkflowAdminGetServerObjectVersionData" => WithSitting(call, _ => WithAdminVersion(VersionId(), (_, v) => Ok(VersionText(v.VersionIdentifier)))),
            "WorkflowAdminGetServerObjectFromVersionId" => Admin(_ => Ok(new SharedFlowServerObjectWrapper { ServerObjectOrNull = FindVersion(VersionId()).Object })),
            "WorkflowAdminSaveServerObject" => Admin(_ => SaveServerObject(call.Read<SharedFlowServerObject>())),
            "WorkflowAdminUpdateServerObjects" => Admin(_ => Done(() => (call.Read<List<SharedFlowServerObject>>() ?? new()).ForEach(o => SaveServerObject(o)))),
            "WorkflowAdminCreateServerObjectWithVersionData" => Admin(sitting => CreateWithData(sitting, call.Read<SharedFlowServerObjectWithData>())),
            "WorkflowAdminGetAllVersions" => Admin(_ => WithObject(ObjectId(), o => Ok(o.Versions))),
            "WorkflowAdminGetSpecificVersion" => Admin(_ => WithAdminVersion(VersionId(), (o, v) => o.Identifier == ObjectId() ? Ok(v) : Refuse(FlowServerFailureReason.WorkflowDoesntExist, $"No version '{v.VersionIdentifier}' of '{ObjectId()}'."))),
            "WorkflowAdminCreateServerObjectVersion" => Admin(sitting => WithObject(ObjectId(), o => CreateVersion(sitting, o, VersionId(), ParseGuid(call["ADMIN_SERVER_OBJECT_VERSION_SOURCE_ID"]), call["ADMIN_FORCE_CREATE_VERSION"] == "True"))),
            "WorkflowAdminSaveServerObjectVersionData" => Admin(sitting => SaveVersionData(sitting, call.Read<SharedFlowServerVersionData>())),
            "WorkflowAdminSaveServerObjectVersionMetaData" => Admin(_ => call.Read<SharedFlowServerObjectVersion>() is { } meta ? WithAdminVersion(meta.VersionIdentifier, (_, v) => Done(() =>
            {
                v.VersionMetaData = meta.VersionMetaData ?? new();
                v.DirectDependenciesOrNull = meta.DirectDependenciesOrNull;
                v.VersionDependencies = meta.VersionDependencies ?? new();
                v.Errors = meta.Errors;
            })) : Refuse(FlowServerFailureReason.DetailText, "Nothing was sent.")),
            "WorkflowAdminCommitServerObjectVersion" => Admin(sitting => WithOwnDraft(sitting, VersionId(), (_, v) =>
            {
                v.State = ServerObjectVersionState.Committed;
                v.CommittMessageOrNull = call["ADMIN_COMMIT_MESSAGE"];
                v.CheckInTime = DateTime.Now;
                return Ok(v);
            })),
            // Reverting drops the version not committed yet, with its data.
            "WorkflowAdminRevertServerObjectVersion" => Admin(sitting => WithOwnDraft(sitting, VersionId(), (o, v) => Done(() =>
            {
                o.Versions.Remove(v);
                o.TotalVersionCount = o.Versions.Count;
                versionData.TryRemove(v.VersionIdentifier, out _);
            }))),
            "WorkflowAdminPublishServerObject" => Admin(_ => Publish(call.Read<SharedFlowServerObjectPublication>())),
            "WorkflowAdminUnpublishServerObject" => Admin(_ => WithAdminVersion(VersionId(), (_, v) => Done(() => Unpublish(v.VersionIdentifier)))),
            "WorkflowAdminGetSharedDesignerWorkflowHeader" => Admin(_ => WithAdminVersion(ParseGuid(call["WORKFLOW_VERSION"]), (o, v) => DesignerHeader(o, v))),
            "WorkflowAdminGetServerFolders" => Admin(_ => Ok(serverFolders.Values.ToList())),
            "WorkflowAdminSaveServerFolder" => Admin(_ => call.Read<SharedFlowServerFolder>() is { } folder ? Done(() => serverFolders[folder.Identifier == Guid.Empty ? folder.Identifier = Guid.NewGuid() : folder.Identifier] = folder)
                : Refuse(FlowServerFailureReason.DetailText, "Nothing was sent.")),
            "WorkflowAdminRemoveServerFolder" => Admin(_ => RemoveFolder(call.Read<SharedFlowServerFolder>()?.Identifier ?? Guid.Empty)),
            "BasicAdminGetScheduleConfigurations" => WithAdmin(call, _ => Ok(schedules.Values.ToList())),
            "WorkflowAdminGetScheduleConfiguration" => Admin(_ => WithObject(ObjectId(), o => Ok(schedules.TryGetValue(o.Identifier, out var s) ? s : new SharedFlowServerObjectScheduleConfiguration { ServerObjectIdentifier = o.Identifier }))),
            "WorkflowAdminSaveScheduleConfiguration" => Admin(_ => call.Read<SharedFlowServerObjectScheduleConfiguration>() is { } s ? WithObject(s.ServerObjectIdentifier, o => Done(() =>
            {
                schedules[o.Identifier] = s;
                o.Scheduled = s.Enable;
            })) : Refuse(FlowServerFailureReason.DetailText, "Nothing was sent.")),
            "WorkflowAdminRunMachineFlow" => Admin(_ => WithObject(ObjectId(), o => RunMachineFlow(o, call["ADMIN_MACHINE_USER"]))),
            "WorkflowAdminGetApplicationPackageId" => Admin(_ => WithAdminVersion(ParseGuid(call["WORKFLOW_VERSION"]), (o, _) => Ok(PackageOf(o)))),
            "WorkflowAdminUpdateFlowServerObjectAndWorkflowHeader" => Admin(_ => call.Read<SharedFlowServerObject>() is { } o
                ? SaveServerObject(o, ParseGuid(call["APPLICATION_PACKAGE_IDENTITY"])) : Refuse(FlowServerFailureReason.DetailText, "Nothing was sent.")),
            "WorkflowAdminDistributeVersion" => Admin(_ => WithAdminVersion(VersionId(), (o, v) => Done(() => distributed[v.VersionIdentifier] = new SharedDistributedVersion
            {
                VersionIdentifier = v.VersionIdentifier, ServerObjectIdentifier = o.Identifier, Comment = call.Read<string>(), When = DateTime.Now, OriginVersionNumber = v.VersionNumber
            }))),
            "WorkflowAdminDistributeVersionData" => Admin(_ => distributed.TryGetValue(VersionId(), out var shared) ? Done(() =>
            {
                distributedData[shared.VersionIdentifier] = call.Bytes;
                shared.VersionDataSavedOnDisc = true;
            }) : Refuse(FlowServerFailureReason.WorkflowDoesntExist, $"The version '{VersionId()}' was not distributed.")),
            // A subscriber (another server) names itself by SUBSCRIBER_ID; it has no sitting here.
            "WorkflowSubscriptionCheckFlowVersionCompatibility" => Ok<bool?>(call.Read<SharedAssemblyVersion>() is { } version
                && version.Major == typeof(FlowServerState).Assembly.GetName().Version.Major && version.Minor == typeof(FlowServerState).Assembly.GetName().Version.Minor),
            "WorkflowSubscriptionGetUpdates" => Ok(distributed.Values.Where(d => d.ServerObjectIdentifier == ObjectId() && d.VersionDataSavedOnDisc).OrderBy(d => d.When).ToList()),
            "WorkflowSubscriptionGetUpdate" => distributedData.TryGetValue(VersionId(), out var data) ? data : Refuse(FlowServerFailureReason.FileNotFound, $"No distributed version '{VersionId()}'."),
            _ => null
        };
    }

    /// <summary>
    /// The objects the admin client keeps here, with the published state the workflow folder gives
    /// their versions, and the folder's other workflows as they are.
    /// </summary>
    private List<SharedFlowServerObject> AdminServerObjects()
    {
        var files = WorkflowFiles();
        foreach (var o in adminObjects.Values)
        {
            var active = files.LastOrDefault(f => f.Workflow.Identity == o.Identifier).Workflow?.Version;
            // A file put into the folder since is a published version too.
            foreach (var file in files.Where(f => f.Workflow.Identity == o.Identifier && !o.Versions.Any(v => v.VersionIdentifier == f.Workflow.Version)))
            {
                o.Versions.Add(new SharedFlowServerObjectVersion
                {
                    VersionIdentifier = file.Workflow.Version, ServerObjectIdentifier = o.Identifier, CheckInTime = file.File.LastWriteTimeUtc, CheckInUser = "",
                    VersionNumber = o.Versions.Select(v => v.VersionNumber).DefaultIfEmpty(0).Max() + 1
                });
            }
            foreach (var v in o.Versions)
            {
                var published = files.Any(f => f.Workflow.Version == v.VersionIdentifier);
                v.State = published ? ServerObjectVersionState.Published : v.State == ServerObjectVersionState.Published ? ServerObjectVersionState.Committed : v.State;
                v.IsActiveVersion = v.VersionIdentifier == active;
            }
            o.TotalVersionCount = o.Versions.Count;
        }
        return adminObjects.Values.Concat(ServerObjects().Where(o => !adminObjects.ContainsKey(o.Identifier))).ToList();
    }

    /// <summary>An object of the workflow folder is taken into memory, with its versions' data, once the admin client asks for it.</summary>
    private SharedFlowServerObject FindObject(Guid identity)
    {
        if (!adminObjects.ContainsKey(identity) && ServerObjects().FirstOrDefault(o => o.Identifier == identity) is { } fromFolder)
        {
            foreach (var file in WorkflowFiles().Where(f => f.Workflow.Identity == identity))
            {
                versionData.TryAdd(file.Workflow.Version, file.Text);
            }
            adminObjects.TryAdd(identity, fromFolder);
        }
        return AdminServerObjects().FirstOrDefault(o => o.Identifier == identity);
    }

    private object WithObject(Guid identity, Func<SharedFlowServerObject, object> then) =>
        FindObject(identity) is { } found ? then(found) : Refuse(FlowServerFailureReason.WorkflowDoesntExist, $"No server object '{identity}'.");

    private (SharedFlowServerObject Object, SharedFlowServerObjectVersion Version) FindVersion(Guid version)
    {
        var owner = AdminServerObjects().FirstOrDefault(o => o.Versions.Any(v => v.VersionIdentifier == version));
        owner = owner == null ? null : FindObject(owner.Identifier);
        return (owner, owner?.Versions.First(v => v.VersionIdentifier == version));
    }

    private object WithAdminVersion(Guid version, Func<SharedFlowServerObject, SharedFlowServerObjectVersion, object> then) =>
        FindVersion(version) is { Object: not null } found ? then(found.Object, found.Version) : Refuse(FlowServerFailureReason.WorkflowDoesntExist, $"No workflow version '{version}'.");

    /// <summary>A version not committed yet, which only the user who made it may change.</summary>
    private object WithOwnDraft(Sitting sitting, Guid version, Func<SharedFlowServerObject, SharedFlowServerObjectVersion, object> then) => WithAdminVersion(version, (o, v) =>
        v.State is ServerObjectVersionState.Committed or ServerObjectVersionState.Published
            ? Refuse(FlowServerFailureReason.UnableToModifyCommittedVersion, $"The version {v.VersionNumber} of '{o.MetaData.Name}' is committed.")
            : !Same(v.CheckInUser, sitting.Login)
                ? Refuse(FlowServerFailureReason.UnableToWorkWithOtherUserVersion, $"The version {v.VersionNumber} of '{o.MetaData.Name}' is {v.CheckInUser}'s.", v.CheckInUser)
                : then(o, v));

    private string VersionText(Guid version) =>
        versionData.TryGetValue(version, out var text) ? text : WorkflowFiles().FirstOrDefault(f => f.Workflow.Version == version).Text;

    /// <summary>Keeps the object's metadata (a known object keeps its versions).</summary>
    private object SaveServerObject(SharedFlowServerObject o, Guid? applicationPackageId = null)
    {
        if (o == null) return Refuse(FlowServerFailureReason.DetailText, "Nothing was sent.");
        var stored = FindObject(o.Identifier);
        o.Versions = stored?.Versions ?? o.Versions ?? new();
        o.TotalVersionCount = o.Versions.Count;
        o.ApplicationPackageId = applicationPackageId ?? o.ApplicationPackageId;
        adminObjects[o.Identifier] = o;
        return Ok<bool?>(true);
    }

    /// <summary>A new object with its first version holding the data (the version the object brings, else a new one).</summary>
    private object CreateWithData(Sitting sitting, SharedFlowServerObjectWithData sent)
    {
        var o = sent?.SharedFlowServerObject;
        if (o == null) return Refuse(FlowServerFailureReason.DetailText, "Nothing was sent.");
        if (o.Identifier == Guid.Empty) o.Identifier = Guid.NewGuid();
        var first = o.Versions?.FirstOrDefault() ?? new SharedFlowServerObjectVersion { VersionIdentifier = Guid.NewGuid() };
        first.ServerObjectIdentifier = o.Identifier;
        first.VersionNumber = 1;
        first.CheckInUser = sitting.Login;
        first.CheckInTime = DateTime.Now;
        first.State = ServerObjectVersionState.Created;
        o.Versions = new() { first };
        o.TotalVersionCount = 1;
        adminObjects[o.Identifier] = o;
        versionData[first.VersionIdentifier] = sent.Data ?? "";
        return Ok<bool?>(true);
    }

    /// <summary>
    /// A new version, numbered after the newest, holding its source's data (else the newest
    /// version's). One version not committed may exist at a time; forcing drops the one there is.
    /// </summary>
    private object CreateVersion(Sitting sitting, SharedFlowServerObject o, Guid versionOrEmpty, Guid sourceOrEmpty, bool force)
    {
        var draft = o.Versions.FirstOrDefault(v => v.State is ServerObjectVersionState.Created or ServerObjectVersionState.Acquired);
        if (draft != null && draft.VersionIdentifier == versionOrEmpty && Same(draft.CheckInUser, sitting.Login))
        {
            return Ok(draft);
        }
        if (draft != null && !force)
        {
            return Same(draft.CheckInUser, sitting.Login)
                ? Refuse(FlowServerFailureReason.NotCommittedVersionAlreadyExist, $"The version {draft.VersionNumber} of '{o.MetaData.Name}' is not committed yet.")
                : Refuse(FlowServerFailureReason.UnableToWorkWithOtherUserVersion, $"{draft.CheckInUser} works on the version {draft.VersionNumber} of '{o.MetaData.Name}'.", draft.CheckInUser);
        }
        var source = sourceOrEmpty == Guid.Empty ? o.Versions.OrderBy(v => v.VersionNumber).LastOrDefault(v => v != draft) : o.Versions.FirstOrDefault(v => v.VersionIdentifier == sourceOrEmpty);
        if (sourceOrEmpty != Guid.Empty && source == null)
        {
            return Refuse(FlowServerFailureReason.UnableToFindVersionSource, $"No version '{sourceOrEmpty}' of '{o.MetaData.Name}'.");
        }
        if (draft != null)
        {
            o.Versions.Remove(draft);
            versionData.TryRemove(draft.VersionIdentifier, out _);
        }
        var version = new SharedFlowServerObjectVersion
        {
            VersionIdentifier = versionOrEmpty == Guid.Empty ? Guid.NewGuid() : versionOrEmpty,
            SourceVersionIdentityOrEmpty = sourceOrEmpty,
            ServerObjectIdentifier = o.Identifier,
            VersionNumber = o.Versions.Select(v => v.VersionNumber).DefaultIfEmpty(0).Max() + 1,
            CheckInUser = sitting.Login,
            CheckInTime = DateTime.Now,
            State = ServerObjectVersionState.Created
        };
        o.Versions.Add(version);
        o.TotalVersionCount = o.Versions.Count;
        versionData[version.VersionIdentifier] = source == null ? "" : VersionText(source.VersionIdentifier) ?? "";
        return Ok(version);
    }

    private object SaveVersionData(Sitting sitting, SharedFlowServerVersionData data) => data == null
        ? Refuse(FlowServerFailureReason.DetailText, "Nothing was sent.")
        : WithOwnDraft(sitting, data.VersionIdentifier, (_, v) => Done(() =>
        {
            versionData[v.VersionIdentifier] = data.Data ?? "";
            v.DirectDependenciesOrNull = data.DirectDependenciesOrNull;
            v.VersionDependencies = data.VersionDependencies ?? new();
            v.Errors = data.Errors;
        }));

    /// <summary>Reads a workflow as the workflow folder holds it (without the '@' of the manual-converter format).</summary>
    private static Workflow ReadWorkflow(string text)
    {
        var context = new PackingContext(new JsonDotNetWriter(), FlowEngineTypeConverters.DefaultResolver, FlowEngineCompactTypeFields.TypeFields);
        return (Workflow)context.Writer.ReadManual(new StringReader(text), context).AsTask().GetAwaiter().GetResult();
    }

    /// <summary>
    /// The publication's workflow (else the version's data) must read as a workflow of the object,
    /// of that version: it is written into the workflow folder, where it becomes the served version.
    /// </summary>
    private object Publish(SharedFlowServerObjectPublication publication)
    {
        var header = publication?.WorkflowHeader;
        var (o, v) = FindVersion(header?.Version ?? Guid.Empty);
        if (o == null)
        {
            return Refuse(FlowServerFailureReason.WorkflowDoesntExist, $"No workflow version '{header?.Version}'.");
        }
        var text = (string.IsNullOrEmpty(publication.SerializedWorkflow) ? VersionText(v.VersionIdentifier) : publication.SerializedWorkflow)?.TrimStart('@');
        Workflow workflow;
        try
        {
            workflow = ReadWorkflow(text);
        }
        catch (Exception e) when (e is not OutOfMemoryException)
        {
            return Refuse(FlowServerFailureReason.DetailText, $"The version {v.VersionNumber} of '{o.MetaData.Name}' holds no workflow: {e.Message}");
        }
        if (workflow?.Identity != o.Identifier || workflow.Version != v.VersionIdentifier)
        {
            return Refuse(FlowServerFailureReason.DetailText, $"The workflow sent is {workflow?.Identity}/{workflow?.Version}, not {o.Identifier}/{v.VersionIdentifier}.");
        }
        Directory.CreateDirectory(WorkflowFolder);
        var path = Path.Combine(WorkflowFolder, v.VersionIdentifier + ".json");
        File.WriteAllText(path, text);
        // The newest file is the active version, also when a version is published again.
        File.SetLastWriteTimeUtc(path, DateTime.UtcNow);
        if (!string.IsNullOrEmpty(publication.SerializedConnectorTaskCollection))
        {
            File.WriteAllText(Path.ChangeExtension(path, ".tasks"), publication.SerializedConnectorTaskCollection.TrimStart('@'));
        }
        versionData[v.VersionIdentifier] = text;
        publishedHeaders[v.VersionIdentifier] = header;
        v.PublishMessageOrNull = publication.PublishMessage;
        v.State = ServerObjectVersionState.Published;
        return Ok<bool?>(true);
    }

    /// <summary>The version's files leave the workflow folder; the version stays, committed.</summary>
    private void Unpublish(Guid version)
    {
        foreach (var file in WorkflowFiles().Where(f => f.Workflow.Version == version))
        {
            file.File.Delete();
            File.Delete(Path.ChangeExtension(file.File.FullName, ".tasks"));
        }
        publishedHeaders.TryRemove(version, out _);
    }

    /// <summary>The header it was published with, else one read off the version's workflow.</summary>
    private object DesignerHeader(SharedFlowServerObject o, SharedFlowServerObjectVersion v)
    {
        if (publishedHeaders.TryGetValue(v.VersionIdentifier, out var header)) return Ok(header);
        try
        {
            var served = HeaderOf(ReadWorkflow(VersionText(v.VersionIdentifier)));
            return Ok(new SharedDesignerWorkflowHeader
            {
                Identity = o.Identifier, Version = v.VersionIdentifier, WorkflowName = o.MetaData.Name, HasSwimlanes = served.HasSwimlanes,
                CanBeStartedWithoutParameters = served.CanBeStartedWithoutParameters, StartsInOfflineLane = served.StartsInOfflineLane,
                StartsInMachineLane = served.StartsInMachineLane, RolesWhichCanStartWorkflow = served.RolesWhichCanStartWorkflow,
                SeedKeyName = served.SeedKeyName, SeedWorkflowVersionOrEmpty = served.SeedWorkflowVersionOrEmpty, ApplicationPackageId = PackageOf(o)
            });
        }
        catch (Exception e) when (e is not OutOfMemoryException)
        {
            return Refuse(FlowServerFailureReason.DetailText, $"The version {v.VersionNumber} of '{o.MetaData.Name}' holds no workflow: {e.Message}");
        }
    }

    /// <summary>A folder holding folders or objects stays.</summary>
    private object RemoveFolder(Guid identity)
    {
        if (serverFolders.Values.Any(f => f.ParentIdentifierOrEmptyGuid == identity) || AdminServerObjects().Any(o => o.MetaData.FolderIdentifier == identity && !o.MetaData.Deleted))
        {
            return Refuse(FlowServerFailureReason.DetailText, $"The folder '{identity}' is not empty.");
        }
        return Ok<bool?>(serverFolders.TryRemove(identity, out _));
    }

    /// <summary>
    /// Starts a process of the active (published) version for the machine user; the stand-in runs
    /// no workflow itself, the process is kept as StartProcess keeps one.
    /// </summary>
    private object RunMachineFlow(SharedFlowServerObject o, string machineUser)
    {
        var active = o.Versions.FirstOrDefault(v => v.IsActiveVersion);
        if (active == null)
        {
            return Refuse(FlowServerFailureReason.UnpublishedWorkflows, $"'{o.MetaData.Name}' has no published version.");
        }
        if (FindUser(machineUser) == null)
        {
            return Refuse(FlowServerFailureReason.DetailText, $"No user '{machineUser}'.");
        }
        var process = new FlowProcess(Guid.NewGuid(), active.VersionIdentifier, FindUser(machineUser).Login, DateTime.UtcNow);
        processes[process.Identity] = process;
        return Ok<bool?>(true);
    }
}

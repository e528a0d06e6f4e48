// Stand-in for the Flow server (part of stubs/FlowServer): the admin client's (085) application package
// calls. A package is a configuration (roles, properties, connectors, portal tabs) over a package folder
// of server objects. Export answers the package as bytes: the stand-in's own form, a UTF-8 JSON
// document {Package, Folders, ServerObjects, VersionData} with the package's folders, the objects in them
// and their versions' data; import reads that form back (as a new package when CREATE_NEW_PACKAGE is
// True) and publishes again the versions that were published. A locked package folder keeps 025's
// salted hash of its key; unlocking needs that key.
using System.Collections.Concurrent;
using System.Text;
using ElbeRix.Cryptography;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.Failures;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>The stand-in's export form of an application package.</summary>
public class ApplicationPackageDocument
{
    public SharedApplicationPackageConfiguration Package { get; set; }
    public List<SharedApplicationPackageFolder> Folders { get; set; } = new();
    public List<SharedFlowServerObject> ServerObjects { get; set; } = new();
    public Dictionary<Guid, string> VersionData { get; set; } = new();
}

public partial class FlowServerState
{
    private readonly ConcurrentDictionary<Guid, SharedApplicationPackageConfiguration> packages = new();
    private readonly ConcurrentDictionary<Guid, SharedApplicationPackageFolder> packageFolders = new();

    private object HandleAdminPackages(string apiMethod, FlowCall call)
    {
        Guid PackageId() => ParseGuid(call["APPLICATION_PACKAGE_IDENTITY"]);
        object WithPackage(Guid id, Func<SharedApplicationPackageConfiguration, object> then) => WithAdmin(call, _ => packages.TryGetValue(id, out SharedApplicationPackageConfiguration package)
            ? then(package) : Refuse(FlowServerFailureReason.ApplicationPackageDoesNotExist, $"No application package '{id}'."));
        object ByFolder(Func<SharedApplicationPackageConfiguration, object> then) => WithAdmin(call, _ =>
            packages.Values.FirstOrDefault(p => p.FolderIdentifier == ParseGuid(call["CURRENT_FOLDER_IDENTIFIER"])) is { } package
                ? then(package) : Refuse(FlowServerFailureReason.NoApplicationPackageForFolderIdentifier, $"No application package in folder '{call["CURRENT_FOLDER_IDENTIFIER"]}'."));
        return apiMethod switch
        {
            "ApplicationPackageGetBasicCollection" => WithAdmin(call, _ => Ok(packages.Values.Select(Basic).ToList())),
            "ApplicationPackageGetBasicByFolderId" => ByFolder(p => Ok(Basic(p))),
            "ApplicationPackageGetByFolderId" => ByFolder(p => Ok(p)),
            "ApplicationPackageSaveBasic" => WithAdmin(call, _ => SavePackageBasic(call.Read<SharedApplicationPackageBasic>())),
            "ApplicationPackageRemove" => WithAdmin(call, _ => packages.TryRemove(PackageId(), out var _)
                ? Ok<bool?>(true) : Refuse(FlowServerFailureReason.ApplicationPackageAlreadyDeleted, $"The application package '{PackageId()}' is gone already.")),
            "ApplicationPackageGetConfiguration" => WithPackage(PackageId(), p => Ok(p)),
            "ApplicationPackageSaveRoleGroups" => WithPackage(PackageId(), p => Done(() => p.RoleGroups = call.Read<List<SharedRoleTree>>() ?? new())),
            "ApplicationPackageSaveProperties" => WithPackage(PackageId(), p => Done(() => p.Properties = call.Read<List<SharedCustomProperty>>() ?? new())),
            "ApplicationPackageSaveConnectors" => WithPackage(PackageId(), p => Done(() => p.ConnectorConfigurations = call.Read<List<SharedApplicationPackageConnector>>() ?? new())),
            "ApplicationPackageSavePortalTabs" => WithPackage(PackageId(), p => Done(() => p.PortalTabs = (call.Read<List<Guid>>() ?? new()).Select(code => new TabBaseViewModel { Code = code }).ToList())),
            "ApplicationPackageGetConnectors" => WithPackage(PackageId(), p => Ok(p.ConnectorConfigurations)),
            "ApplicationPackageGetCustomProperties" => WithPackage(PackageId(), p => Ok(new SharedApplicationPackageCustomProperty { ApplicationPackageId = p.Identifier, ApplicationPackageName = p.Name, CustomProperties = p.Properties })),
            "ApplicationPackageGetRoleTrees" => WithAdmin(call, _ => Ok(packages.Values.Select(p => new SharedApplicationPackageRoleTrees { ApplicationPackageId = p.Identifier, ApplicationPackageName = p.Name, SharedRoleTrees = p.RoleGroups }).ToList())),
            "ApplicationPackageGetUserDetails" => WithAdmin(call, _ => Ok(Store("PackageUserDetails").FirstOrDefault(d => Same((string)d["UserLogin"], call["USER_NAME"])) ?? new JObject { ["UserLogin"] = call["USER_NAME"] })),
            "ApplicationPackageSaveUserDetails" => WithAdmin(call, _ => Put("PackageUserDetails", call.Read<JObject>(), "UserLogin")),
            "MenuIsApplicationPackage" => WithAdmin(call, _ => Ok<bool?>(Store("Menus").Any(m => ParseGuid((string)m["Identifier"]) == ParseGuid(call["MENU_CONFIG_ID"]) && ParseGuid((string)m["ApplicationPackageId"]) != Guid.Empty))),
            "ApplicationPackageGetApplicationPackageFolders" => WithAdmin(call, _ => Ok(packageFolders.Values.ToList())),
            "ApplicationPackageSaveApplicationPackageFolder" => WithAdmin(call, _ => SavePackageFolder(call.Read<SharedApplicationPackageFolder>())),
            "ApplicationPackageSetLockStatus" => WithAdmin(call, _ => SetLock(PackageId(), call.Read<SharedApplicationPackageLockDetails>())),
            "ApplicationPackageExport" => WithAdmin(call, _ => ExportPackage(ParseGuid(call["KEY_APPLICATION_PACKAGE_FOLDER_IDENTITY"]))),
            "ApplicationPackageImport" => WithAdmin(call, _ => ImportPackage(call.Body, call["CREATE_NEW_PACKAGE"] == "True")),
            _ => null
        };
    }

    private static SharedApplicationPackageBasic Basic(SharedApplicationPackageConfiguration p) => new()
    {
        Identifier = p.Identifier, Name = p.Name, Locked = p.Locked, FolderIdentifier = p.FolderIdentifier, MetaData = p.MetaData
    };

    /// <summary>The package's id; given the package of a workflow, the one its object names, else the one over its folder.</summary>
    private Guid PackageOf(SharedFlowServerObject o)
    {
        if (o.ApplicationPackageId != Guid.Empty) return o.ApplicationPackageId;
        for (var folder = o.MetaData.FolderIdentifier; folder != Guid.Empty; folder = serverFolders.TryGetValue(folder, out var f) ? f.ParentIdentifierOrEmptyGuid : Guid.Empty)
        {
            if (packages.Values.FirstOrDefault(p => p.FolderIdentifier == folder) is { } package) return package.Identifier;
        }
        return Guid.Empty;
    }

    private object SavePackageBasic(SharedApplicationPackageBasic basic)
    {
        if (basic == null) return Refuse(FlowServerFailureReason.DetailText, "Nothing was sent.");
        if (basic.Identifier == Guid.Empty) basic.Identifier = Guid.NewGuid();
        var package = packages.GetOrAdd(basic.Identifier, id => new SharedApplicationPackageConfiguration { Identifier = id });
        package.Name = basic.Name;
        package.FolderIdentifier = basic.FolderIdentifier;
        package.Locked = basic.Locked;
        package.MetaData = basic.MetaData ?? package.MetaData;
        package.MetaData.Name = basic.Name;
        package.MetaData.FolderIdentifier = basic.FolderIdentifier;
        return Ok<bool?>(true);
    }

    /// <summary>A package folder is a server folder too (its objects are the package's workflows).</summary>
    private object SavePackageFolder(SharedApplicationPackageFolder folder)
    {
        if (folder == null) return Refuse(FlowServerFailureReason.DetailText, "Nothing was sent.");
        if (folder.Identifier == Guid.Empty) folder.Identifier = Guid.NewGuid();
        folder.FolderIdentifier = folder.Identifier;
        if (packageFolders.TryGetValue(folder.Identifier, out var stored) && stored.Locked)
        {
            return Refuse(FlowServerFailureReason.ApplicationPackageFolderIsLocked, $"The package folder '{stored.Name}' is locked.");
        }
        folder.HashedKey = stored?.HashedKey;
        folder.Locked = stored?.Locked ?? false;
        packageFolders[folder.Identifier] = folder;
        serverFolders[folder.Identifier] = new SharedFlowServerFolder(folder.Identifier, folder.Name, folder.ParentIdentifierOrEmptyGuid);
        return Ok<bool?>(true);
    }

    /// <summary>Locking keeps the key's hash; unlocking needs the same key.</summary>
    private object SetLock(Guid folderIdentity, SharedApplicationPackageLockDetails details)
    {
        if (!packageFolders.TryGetValue(folderIdentity, out var folder))
        {
            return Refuse(FlowServerFailureReason.ApplicationPackageFolderAlreadyDeleted, $"No package folder '{folderIdentity}'.");
        }
        if (details == null || string.IsNullOrEmpty(details.Key))
        {
            return Refuse(FlowServerFailureReason.WrongApplicationPackageUnlockKey, "A key is needed.");
        }
        if (!details.LockStatus && folder.Locked && !HashProvider.VerifyHash(details.Key, folder.HashedKey))
        {
            return Refuse(FlowServerFailureReason.WrongApplicationPackageUnlockKey, $"The key does not unlock '{folder.Name}'.");
        }
        folder.Locked = details.LockStatus;
        folder.HashedKey = details.LockStatus ? HashProvider.ComputeHash(details.Key) : null;
        foreach (var package in packages.Values.Where(p => p.FolderIdentifier == folderIdentity))
        {
            package.Locked = details.LockStatus;
        }
        return Ok<bool?>(true);
    }

    private IEnumerable<Guid> FolderAndBelow(Guid folder) =>
        new[] { folder }.Concat(serverFolders.Values.Where(f => f.ParentIdentifierOrEmptyGuid == folder && f.Identifier != folder).SelectMany(f => FolderAndBelow(f.Identifier)));

    private object ExportPackage(Guid folderIdentity)
    {
        var package = packages.Values.FirstOrDefault(p => p.FolderIdentifier == folderIdentity);
        if (package == null)
        {
            return Refuse(FlowServerFailureReason.NoApplicationPackageForFolderIdentifier, $"No application package in folder '{folderIdentity}'.");
        }
        var folders = FolderAndBelow(folderIdentity).ToHashSet();
        var objects = AdminServerObjects().Where(o => folders.Contains(o.MetaData.FolderIdentifier)).ToList();
        var document = new ApplicationPackageDocument
        {
            Package = package,
            Folders = folders.Select(f => packageFolders.TryGetValue(f, out var pf) ? pf
                : serverFolders.TryGetValue(f, out var sf) ? new SharedApplicationPackageFolder(sf.Identifier, sf.Name, sf.ParentIdentifierOrEmptyGuid, false, package.Identifier, null) : null)
                .Where(f => f != null).ToList(),
            ServerObjects = objects,
            VersionData = objects.SelectMany(o => o.Versions).ToDictionary(v => v.VersionIdentifier, v => VersionText(v.VersionIdentifier) ?? "")
        };
        return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(document));
    }

    /// <summary>
    /// Takes the package, its folders and objects in (a new package gets a new identity; folders and
    /// objects keep theirs, replacing what is there) and publishes again what was published.
    /// </summary>
    private object ImportPackage(string body, bool createNewPackage)
    {
        ApplicationPackageDocument document;
        try
        {
            document = JsonConvert.DeserializeObject<ApplicationPackageDocument>(body);
        }
        catch (JsonException e)
        {
            return Refuse(FlowServerFailureReason.DetailText, $"This is not an application package of this server: {e.Message}");
        }
        if (document?.Package == null)
        {
            return Refuse(FlowServerFailureReason.DetailText, "This is not an application package of this server.");
        }
        var package = document.Package;
        if (createNewPackage || package.Identifier == Guid.Empty)
        {
            package.Identifier = Guid.NewGuid();
        }
        foreach (var folder in document.Folders)
        {
            folder.ApplicationPackageIdentifier = package.Identifier;
            packageFolders[folder.Identifier] = folder;
            serverFolders[folder.Identifier] = new SharedFlowServerFolder(folder.Identifier, folder.Name, folder.ParentIdentifierOrEmptyGuid);
        }
        foreach (var o in document.ServerObjects)
        {
            o.ApplicationPackageId = o.ApplicationPackageId == Guid.Empty ? Guid.Empty : package.Identifier;
            adminObjects[o.Identifier] = o;
            foreach (var v in o.Versions)
            {
                versionData[v.VersionIdentifier] = document.VersionData.TryGetValue(v.VersionIdentifier, out var text) ? text : "";
            }
        }
        packages[package.Identifier] = package;
        foreach (var (o, v) in document.ServerObjects.SelectMany(o => o.Versions.Where(v => v.State == ServerObjectVersionState.Published).OrderBy(v => v.IsActiveVersion).Select(v => (o, v))))
        {
            var published = Publish(new SharedFlowServerObjectPublication { WorkflowHeader = new() { Identity = o.Identifier, Version = v.VersionIdentifier } });
            if (published?.GetType().GetProperty("IsSuccess")?.GetValue(published) is false)
            {
                return published;
            }
        }
        return Ok<bool?>(true);
    }
}

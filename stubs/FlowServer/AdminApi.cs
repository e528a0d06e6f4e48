// Stand-in for the Flow server (part of stubs/FlowServer): the administration calls of the Flow admin
// client (085 ElbeRix.Flow.Client.Admin, Remote/*.cs), each on the stand-in's in-memory state. This file:
// users and their profiles, passwords (the PasswordHash of a saved profile is 025's salted hash, which
// the log-in checks), roles and role trees, custom properties, devices, help requests, AD/LDAP/Azure
// sync settings, OpenID, external providers, lock-outs and connector user settings. A user made here is
// one of the users the clients log in with. The other admin calls: AdminApi.Workflows.cs,
// AdminApi.Packages.cs, AdminApi.Environment.cs.
using System.Collections.Concurrent;
using ElbeRix.Cryptography;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.Failures;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PortalAccessLevel = Elberix.Flow.Client.Portal2.Server.Communication.SharedAccessLevel;
using PortalOpenIdConfiguration = Elberix.Flow.Client.Portal2.Server.Communication.Administration.SharedUltimateOpenIdConfiguration;
using PortalRoleTree = Elberix.Flow.Client.Portal2.Server.Communication.Administration.SharedRoleTree;

/// <summary>
/// The rest of a user's profile, as the admin client saved it (null for a configured user).
/// </summary>
public partial class FlowUser
{
    public SharedUserProfile Profile { get; set; }
}

public partial class FlowServerState
{
    private readonly ConcurrentDictionary<string, SharedRoleTree> savedRoleTrees = new(StringComparer.OrdinalIgnoreCase);
    private readonly ConcurrentDictionary<string, int> failedLogIns = new(StringComparer.OrdinalIgnoreCase);
    private readonly ConcurrentDictionary<string, List<JObject>> stores = new();
    private readonly ConcurrentDictionary<string, JToken> settings = new();
    private PortalOpenIdConfiguration savedOpenId;

    public object HandleAdmin(string apiMethod, FlowCall call) =>
        HandleBasicAdmin(apiMethod, call) ?? HandleAdminWorkflows(apiMethod, call) ?? HandleAdminPackages(apiMethod, call) ?? HandleAdminEnvironment(apiMethod, call)
        ?? HandleAdminConnectors(apiMethod, call);

    private object HandleBasicAdmin(string apiMethod, FlowCall call) => apiMethod switch
    {
        "BasicAdminGetUserProfiles" => WithAdmin(call, _ => Ok(users.ToList().Where(u => call["REQUEST_USER_ID"] == null || Same(u.Login, call["REQUEST_USER_ID"])).Select(ProfileOf).ToList())),
        "BasicAdminGetUserProfilesWithRoles" => WithAdmin(call, _ => Ok(users.ToList().Select(u => new SharedUserProfileWithRoles { UserProfile = ProfileOf(u), Roles = RolesOf(u) }).ToList())),
        "BasicAdminSaveUserProfile" => WithAdmin(call, _ => SaveProfile(call.Read<SharedUserProfile>())),
        "BasicAdminDeleteUserProfile" => WithAdmin(call, _ => WithUser(call.Read<SharedUserProfile>()?.Login, user => DeleteUser(user))),
        "BasicAdminSetRoles" => WithAdmin(call, _ => WithUser(call["USER_NAME"], user => Done(() => user.Roles = (call.Read<List<SharedRole>>() ?? new()).Select(r => r.Path).Distinct().ToList()))),
        "BasicAdminGetUserRoles" => WithAdmin(call, _ => WithUser(call["USER_NAME"], user => Ok(RolesOf(user)))),
        "BasicAdminGetUsersByRole" => WithAdmin(call, _ => Ok(users.ToList().Where(u => u.Roles.Any(r => Same(r, call["ROLE"]) || r.StartsWith(call["ROLE"] + "/", StringComparison.OrdinalIgnoreCase))).Select(ProfileOf).ToList())),
        "WorkflowAdminGetUsersByType" => WithAdmin(call, _ => Ok(users.ToList().Select(ProfileOf).Where(p => p.Type.ToString() == call["USER_TYPE"]).ToList()), PortalAccessLevel.AdministerWorkflows),
        "BasicAdminGetRoleTrees" or "BasicAdminGetEnvironmentRoleTrees" or "BasicAdminGetAllRolesTreesDividedIntoSections" => WithAdmin(call, _ => Ok(AdminRoleTrees())),
        "WorkflowAdminGetDesignerRoleTress" => WithAdmin(call, _ => Ok(AdminRoleTrees()), PortalAccessLevel.AdministerWorkflows),
        "BasicAdminSaveRoleTree" => WithAdmin(call, _ => call.Read<SharedRoleTree>() is { Name.Length: > 0 } tree ? Done(() => savedRoleTrees[tree.Name] = tree) : Refuse(FlowServerFailureReason.DetailText, "A role tree needs a name.")),
        "BasicAdminDeleteRoleTree" => WithAdmin(call, _ => DeleteRoleTree(call.Read<SharedRoleTree>()?.Name)),
        "BasicAdminGetLockedOutInfo" => WithAdmin(call, _ => WithUser(call["USER_NAME"], user => Ok(new SharedUserLockoutInfo { IsLockedOut = IsLockedOut(user) }))),
        "BasicAdminUnlockUser" => WithAdmin(call, _ => WithUser(call["USER_NAME"], user => Ok(failedLogIns.TryRemove(user.Login, out var _) ? user.Login : ""))),
        "BasicAdminGetUserGroups" => WithAdmin(call, _ => Ok(users.ToList().Select(ProfileOf).Select(p => p.Group).Where(g => !string.IsNullOrEmpty(g)).Distinct().ToList())),
        "BasicAdminGetCustomProperties" => WithAdmin(call, _ => Ok(Store("CustomProperties"))),
        "WorkflowAdminGetCustomProperties" => WithAdmin(call, _ => Ok(Store("CustomProperties")), PortalAccessLevel.AdministerWorkflows),
        "BasicAdminSaveCustomProperty" => WithAdmin(call, _ => Put("CustomProperties", call.Read<JObject>(), "Name")),
        "BasicAdminDeleteCustomProperty" => WithAdmin(call, _ => Done(() => { Remove("CustomProperties", i => Same((string)i["Name"], call["CUSTOM_PROPERTY_NAME"])); Remove("CustomUserProperties", i => Same((string)i["Name"], call["CUSTOM_PROPERTY_NAME"])); })),
        "BasicAdminGetCustomUserProperties" => WithAdmin(call, _ => Ok(Store("CustomUserProperties").Where(i => Same((string)i["Login"], call["USER_NAME"])).ToList())),
        "BasicAdminSaveCustomUserProperties" => WithAdmin(call, _ => Done(() => (call.Read<List<JObject>>() ?? new()).ForEach(p => Put("CustomUserProperties", p, "Name", "Login")))),
        "BasicAdminDeleteCustomUserProperty" => WithAdmin(call, _ => Done(() => Remove("CustomUserProperties", i => Same((string)i["Name"], call["CUSTOM_PROPERTY_NAME"]) && Same((string)i["Login"], call["USER_NAME"])))),
        "BasicAdminGetConnectorUserSettings" => WithAdmin(call, _ => Ok(Store("ConnectorUserSettings").Where(i => Same((string)i["Login"], call["USER_NAME"])).ToList())),
        "BasicAdminSaveConnectorUserSettings" => WithAdmin(call, _ => Done(() => (call.Read<List<JObject>>() ?? new()).ForEach(s => Put("ConnectorUserSettings", s, "ConnectorInstance", "Login")))),
        "BasicAdminGetDevices" => WithAdmin(call, _ => Ok(Devices())),
        "BasicAdminGetDevicesByUserId" => WithAdmin(call, _ => Ok(Devices().Where(d => Same((string)d["LastUser"], call["USER_NAME"]))
            .Select(d => new JObject { ["IsActive"] = sittings.Values.Any(s => s.DeviceId == (string)d["DeviceId"] && Same(s.Login, call["USER_NAME"])), ["Device"] = d }).ToList())),
        "BasicAdminSaveDevice" => WithAdmin(call, _ => Put("Devices", call.Read<JObject>(), "DeviceId")),
        "BasicAdminIsDeviceManagementEnabled" => WithAdmin(call, _ => Ok<bool?>(configuration.GetValue<bool>("DeviceManagement"))),
        "BasicAdminGetHelpRequests" => WithAdmin(call, _ => Ok(Store("HelpRequests"))),
        "BasicAdminSaveHelpRequest" => WithAdmin(call, _ => SaveHelpRequest(call.Read<JObject>())),
        "BasicAdminDeleteHelpRequest" => WithAdmin(call, _ => Done(() => Remove("HelpRequests", i => (string)i["Id"] == (string)call.Read<JObject>()?["Id"]))),
        "BasicAdminTakeOverHelpRequest" => WithAdmin(call, sitting => UpdateHelpRequest(call.Read<JObject>(), r => { r["Login"] = sitting.Login; r["Status"] = (int)SharedHelpRequestStatus.InProgress; })),
        "BasicAdminSetHelpRequestInProgress" => WithAdmin(call, _ => UpdateHelpRequest(call.Read<JObject>(), r => r["Status"] = (int)SharedHelpRequestStatus.InProgress)),
        "BasicAdminGetAdSyncConfigs" => WithAdmin(call, _ => Ok(Setting($"AdSyncConfigs:{call["SHARED_SYNC_SOURCE"]}") ?? new JArray())),
        "BasicAdminSaveAdSyncConfigs" => WithAdmin(call, _ => Done(() => settings[$"AdSyncConfigs:{call["SHARED_SYNC_SOURCE"]}"] = call.Read<JArray>() ?? new JArray())),
        // There is no directory here to read groups and users from: a sync is refused, and no group is known.
        "BasicAdminSyncAd" => WithAdmin(call, _ => Refuse(FlowServerFailureReason.ExternalExchangeFailure, $"The Flow server stand-in reaches no directory to synchronise from ({call["SHARED_SYNC_SOURCE"]}).")),
        "BasicAdminAdGetDirectoryGroups" => WithAdmin(call, _ => Refuse(FlowServerFailureReason.ExternalExchangeFailure, $"The Flow server stand-in reaches no directory to read groups from ({call["SHARED_SYNC_SOURCE"]}).")),
        "BasicAdminGetAdLdapConfig" => WithAdmin(call, _ => Ok(Setting("AdLdapConfig") ?? new JObject())),
        "BasicAdminSaveAdLdapConfig" => WithAdmin(call, _ => Done(() => settings["AdLdapConfig"] = call.Read<JObject>())),
        "BasicAdminGetAdAzureConfig" => WithAdmin(call, _ => Ok(Setting("AdAzureConfig") ?? new JObject())),
        "BasicAdminSaveAdAzureConfig" => WithAdmin(call, _ => Done(() => settings["AdAzureConfig"] = call.Read<JObject>())),
        "BasicAdminGetOpenIdConfiguration" => WithAdmin(call, _ => Ok(OpenIdConfiguration())),
        "WorkflowAdminGetOpenIdConfiguration" => WithAdmin(call, _ => Ok(OpenIdConfiguration()), PortalAccessLevel.AdministerWorkflows),
        "BasicAdminSaveOpenIdConfiguration" => WithAdmin(call, _ => Done(() => savedOpenId = call.Read<PortalOpenIdConfiguration>())),
        "BasicAdminDeleteOpenIdConfiguration" => WithAdmin(call, _ => Done(() => savedOpenId = new PortalOpenIdConfiguration { AllowUserPasswordLogin = true })),
        "BasicAdminGetExternalProviders" => WithAdmin(call, _ => Ok(Store("ExternalProviders"))),
        "BasicAdminPostExternalProvider" => WithAdmin(call, _ => SaveExternalProvider(call.Read<JObject>())),
        "BasicAdminDeleteExternalProvider" => WithAdmin(call, _ => Done(() => Remove("ExternalProviders", i => (int)i["Id"] == (int?)call.Read<JObject>()?["Id"]))),
        "BasicAdminSetEventConfiguration" => WithAdmin(call, _ => Put("EventConfigurations", call.Read<JObject>(), "EventName", "WorkflowVersionIdentifier")),
        "WorkflowAdminGetEventConfigurations" => WithAdmin(call, _ => Ok(Store("EventConfigurations")), PortalAccessLevel.AdministerWorkflows),
        _ => null
    };

    /// <summary>
    /// The calls of 085 need a sitting whose user administers at least the given level (basic data
    /// unless told); another user is refused with AccessDenied.
    /// </summary>
    private object WithAdmin(FlowCall call, Func<Sitting, object> then, PortalAccessLevel level = PortalAccessLevel.AdministerBasicData) => WithSitting(call, sitting =>
        FindUser(sitting.Login) is { } user && user.AccessLevel >= level
            ? then(sitting)
            : Refuse(FlowServerFailureReason.AccessDenied, $"{sitting.Login} may not administer this.", sitting.Login));

    private object WithUser(string login, Func<FlowUser, object> then) =>
        FindUser(login) is { } user ? then(user) : Refuse(FlowServerFailureReason.DetailText, $"No user '{login}'.");

    private static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    /// <summary>A save or delete done: the bool? true that the admin client reads.</summary>
    private static object Done(Action action)
    {
        action();
        return Ok<bool?>(true);
    }

    private static T Copy<T>(object value) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));

    private JToken Setting(string name) => settings.TryGetValue(name, out var value) ? value : null;

    /// <summary>A named list of items kept as the admin client posted them.</summary>
    private List<JObject> Store(string name)
    {
        var store = stores.GetOrAdd(name, _ => new());
        lock (store) return store.ToList();
    }

    /// <summary>Keeps the item, in place of the one with the same key values.</summary>
    private object Put(string name, JObject item, params string[] keys)
    {
        if (item == null) return Refuse(FlowServerFailureReason.DetailText, "Nothing was sent.");
        var store = stores.GetOrAdd(name, _ => new());
        lock (store)
        {
            var index = store.FindIndex(i => keys.All(k => Same(i[k]?.ToString(), item[k]?.ToString())));
            if (index >= 0) store[index] = item; else store.Add(item);
        }
        return Ok<bool?>(true);
    }

    private void Remove(string name, Predicate<JObject> match)
    {
        var store = stores.GetOrAdd(name, _ => new());
        lock (store) store.RemoveAll(match);
    }

    /// <summary>
    /// A log-in password matches an active user's saved hash (025's salted SHA-512), else the
    /// configured password. --LockoutAttempts failed log-ins in a row (default 5) lock the user out
    /// until an administrator unlocks it.
    /// </summary>
    private bool PasswordMatches(FlowUser user, string password)
    {
        if (user == null || user.Profile is { Active: false } || IsLockedOut(user)) return false;
        var hash = user.Profile?.PasswordHash;
        bool matches;
        try
        {
            matches = string.IsNullOrEmpty(hash) ? user.Password == password : HashProvider.VerifyHash(password, hash);
        }
        catch (FormatException)
        {
            matches = false;
        }
        if (matches) failedLogIns.TryRemove(user.Login, out _); else failedLogIns.AddOrUpdate(user.Login, 1, (_, n) => n + 1);
        return matches;
    }

    private bool IsLockedOut(FlowUser user) =>
        failedLogIns.TryGetValue(user.Login, out var failed) && failed >= configuration.GetValue("LockoutAttempts", 5);

    private static SharedUserProfile ProfileOf(FlowUser user)
    {
        var profile = user.Profile != null ? Copy<SharedUserProfile>(user.Profile) : new SharedUserProfile(user.Login) { Active = true, Type = SharedUserType.FullUser };
        profile.Login = user.Login;
        profile.FullName = user.FullName;
        profile.AccessLevel = (SharedAccessLevel)(int)user.AccessLevel;
        profile.Language = user.Language;
        return profile;
    }

    private static List<SharedRole> RolesOf(FlowUser user) =>
        user.Roles.Select(path => new SharedRole { Path = path, DisplayName = path.Split('/').Last(), Children = new() }).ToList();

    /// <summary>
    /// Creates the user or changes it; an empty PasswordHash keeps the password. A profile whose
    /// VersionIdentifier is not the stored one was read before someone else saved it, and is refused.
    /// </summary>
    private object SaveProfile(SharedUserProfile profile)
    {
        if (string.IsNullOrWhiteSpace(profile?.Login))
        {
            return Refuse(FlowServerFailureReason.DetailText, "A user profile needs a login.");
        }
        lock (users)
        {
            var user = FindUser(profile.Login);
            var stored = user == null ? null : ProfileOf(user);
            if (stored != null && stored.VersionIdentifier != Guid.Empty && profile.VersionIdentifier != Guid.Empty && profile.VersionIdentifier != stored.VersionIdentifier)
            {
                return Refuse(FlowServerFailureReason.UnableToSaveDataModifiedBySomeoneElse, $"The user '{profile.Login}' was changed by someone else.");
            }
            if (user == null)
            {
                users.Add(user = new FlowUser { Login = profile.Login });
                profile.CreationDate = profile.CreationDate == default ? DateTime.Now : profile.CreationDate;
            }
            if (string.IsNullOrEmpty(profile.PasswordHash))
            {
                profile.PasswordHash = stored?.PasswordHash;
            }
            profile.VersionIdentifier = Guid.NewGuid();
            user.FullName = profile.FullName;
            user.AccessLevel = (PortalAccessLevel)(int)profile.AccessLevel;
            user.Language = profile.Language ?? user.Language;
            user.Profile = profile;
        }
        return Ok<bool?>(true);
    }

    /// <summary>The user is removed, and its sittings end.</summary>
    private object DeleteUser(FlowUser user)
    {
        lock (users) users.Remove(user);
        foreach (var sitting in sittings.Values.Where(s => Same(s.Login, user.Login)))
        {
            sittings.TryRemove(sitting.SittingKey, out _);
        }
        return Ok<bool?>(true);
    }

    /// <summary>
    /// The tree goes, and its roles are taken from the users (else the users' roles would bring it back).
    /// </summary>
    private object DeleteRoleTree(string name)
    {
        savedRoleTrees.TryRemove(name ?? "", out _);
        foreach (var user in users.ToList())
        {
            user.Roles = user.Roles.Where(r => !r.StartsWith(name + "/", StringComparison.OrdinalIgnoreCase)).ToList();
        }
        return Ok<bool?>(true);
    }

    /// <summary>
    /// The trees the users' roles make (Program.cs), where a tree the admin client saved stands in
    /// place of the one with its name.
    /// </summary>
    private List<PortalRoleTree> WithSavedRoleTrees(List<PortalRoleTree> derived) =>
        derived.Where(t => !savedRoleTrees.ContainsKey(t.Name)).Concat(Copy<List<PortalRoleTree>>(savedRoleTrees.Values.ToList())).ToList();

    private List<SharedRoleTree> AdminRoleTrees() => Copy<List<SharedRoleTree>>(RoleTrees());

    /// <summary>
    /// The devices the sittings log in from (the newest log-in's user), with the status the admin
    /// client gave them (new until then), and the devices it saved.
    /// </summary>
    private List<JObject> Devices()
    {
        var saved = Store("Devices");
        var seen = sittings.Values.Where(s => !string.IsNullOrEmpty(s.DeviceId) && !saved.Any(d => (string)d["DeviceId"] == s.DeviceId))
            .GroupBy(s => s.DeviceId).Select(g => JObject.FromObject(new SharedDevice { DeviceId = g.Key, Name = g.Key, LastUser = g.MaxBy(s => s.Opened).Login, Status = SharedDeviceStatus.New }));
        return saved.Concat(seen).ToList();
    }

    /// <summary>
    /// With --DeviceManagement true a device logs in once the admin client approved it: an unknown
    /// device is kept as new and refused, as are a new and a blocked one.
    /// </summary>
    private object DeviceRefusal(FlowUser user, string deviceId)
    {
        if (!configuration.GetValue<bool>("DeviceManagement") || string.IsNullOrEmpty(deviceId)) return null;
        var device = Store("Devices").FirstOrDefault(d => (string)d["DeviceId"] == deviceId);
        if (device == null)
        {
            Put("Devices", JObject.FromObject(new SharedDevice { DeviceId = deviceId, Name = deviceId, LastUser = user.Login, LastLogin = DateTime.Now, Status = SharedDeviceStatus.New }), "DeviceId");
        }
        return (SharedDeviceStatus?)(int?)device?["Status"] switch
        {
            SharedDeviceStatus.Approved => null,
            SharedDeviceStatus.Blocked => Refuse(FlowServerFailureReason.DeviceBlocked, $"The device '{deviceId}' is blocked."),
            _ => Refuse(FlowServerFailureReason.DeviceNotYetApproved, $"The device '{deviceId}' is not approved yet.")
        };
    }

    /// <summary>A new help request gets an id and the time it came.</summary>
    private object SaveHelpRequest(JObject request)
    {
        if (request != null && string.IsNullOrEmpty((string)request["Id"]))
        {
            request["Id"] = Guid.NewGuid().ToString();
            request["TimeStamp"] = DateTime.UtcNow;
        }
        return Put("HelpRequests", request, "Id");
    }

    private object UpdateHelpRequest(JObject request, Action<JObject> change)
    {
        var stored = Store("HelpRequests").FirstOrDefault(i => (string)i["Id"] == (string)request?["Id"]);
        if (stored == null)
        {
            return Refuse(FlowServerFailureReason.DetailText, $"No help request '{request?["Id"]}'.");
        }
        change(stored);
        return Ok<bool?>(true);
    }

    /// <summary>The status and answer of the help request of each handed-over execution named (comma separated); others are left out.</summary>
    private Dictionary<Guid, SharedHelpRequestUpdatedProperties> HelpRequestUpdates(string identities)
    {
        var asked = (identities ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(ParseGuid).ToHashSet();
        return Store("HelpRequests").Where(r => asked.Contains(ParseGuid((string)r["HandoverId"]))).GroupBy(r => ParseGuid((string)r["HandoverId"]))
            .ToDictionary(g => g.Key, g => new SharedHelpRequestUpdatedProperties
            {
                Status = (SharedHelpRequestStatus)((int?)g.Last()["Status"] ?? 0), ResponseComment = (string)g.Last()["ResponseComment"]
            });
    }

    /// <summary>A new provider (Id 0) gets the next free id.</summary>
    private object SaveExternalProvider(JObject provider)
    {
        if (provider != null && (int?)provider["Id"] is null or 0)
        {
            provider["Id"] = Store("ExternalProviders").Select(p => (int)p["Id"]).DefaultIfEmpty(0).Max() + 1;
        }
        return Put("ExternalProviders", provider, "Id");
    }
}

/*
 * Reads and writes user accounts, role assignments, role trees, custom properties, connector
 * settings and failed-login records through an ICrudStore. Most public methods pass a lambda to a
 * private wrapper: OnX wrappers are for writes and FromX wrappers return a value, and each one
 * fixes which tables the lambda receives. Deletes that span several tables open a connection and
 * run inside one InTransaction call, because the tables have no foreign keys to cascade for them.
 * Logins are usually upper-cased before they are stored or compared. User profiles use
 * VersionIdentifier as an optimistic concurrency stamp, and each successful save replaces it with
 * a new Guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DataSource.Util;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Extensions;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.User;

/// <summary>
///     Read user data from the user.crud tables. Attention: Since there are no foreign key constraints among the tables
///     involved, we must be very careful to ensure integrity in this data source.
/// </summary>
public class CrudUserSource : IUserSource, ITableDeclarant
{
    public CrudUserSource(ICrudStore store, IEncryptionService encryptionService)
    {
        Store = store;
        EncryptionService = encryptionService;
    }

    /// <summary>
    /// Backs every read and write in this class, either through the On/From wrappers or through an
    /// explicit Connect().
    /// </summary>
    public ICrudStore Store { get; }

    private IEncryptionService EncryptionService { get; }

    /// <summary>
    /// Yields one declaration for each record type that the methods below touch, eight in all.
    /// </summary>
    public IEnumerable<TableDeclaration> DeclareTables()
    {
        yield return this.Declare<UserRecord>();
        yield return this.Declare<UserRoleRecord>();
        yield return this.Declare<RoleTreeRecord>();
        yield return this.Declare<RoleRecord>();
        yield return this.Declare<UserPropertyRecord>();
        yield return this.Declare<ConnectorUserSettingRecord>();
        yield return this.Declare<LoginFailureRecord>();
        yield return this.Declare<PropertyRecord>();
    }

    public ICrudStore Archive { get; }

    /// <summary>
    /// No archive tables are declared, so the returned list is always empty.
    /// </summary>
    public IEnumerable<TableDeclaration> DeclareArchives()
    {
        return new List<TableDeclaration>();
    }

    public List<string> GetExplicitRoles(string login)
    {
        // The login is upper-cased to match how SaveRoles stores it. A null login throws here
        // because ToUpper is called on it.
        return FromRoles(roles => roles.When<UserRoleRecord>(r => r.Login).IsEqualTo(login.ToUpper()).Column(r => r.Role).QueryAll().ToList());
    }

    public List<SharedRoleTree> GetRoleTrees()
    {
        return FromRoleTreesAndRoles(
            (trees, roles) =>
            {
                // All role rows are loaded once, and each tree is then assembled from this
                // in-memory list instead of being queried per tree.
                var allRoles = roles.QueryAll().ToList();
                return trees.QueryAll().ToList().Select(t => this.CreateTree(t, allRoles)).ToList();
            });
    }

    public List<string> GetUserGroups()
    {
        // Users without a group are excluded, and each group name appears once.
        return FromUsers(users => users.When<UserRecord>(u => u.Group).IsNotEqualTo(null).Column(u => u.Group).Distinct().QueryAll().ToList());
    }

    public ServerUser GetUserOrNull(string login)
    {
        // A null login becomes an empty string, so ToUpper is never called on null.
        return FromUsers(users => users.When<UserRecord>(u => u.Login).IsEqualTo(login?.ToUpper() ?? string.Empty).ConvertSingle(ToDomain));
    }

    public List<ServerUser> GetUserProfiles()
    {
        return FromUsers(users => users.ConvertAll(ToDomain));
    }

    public List<ServerUser> GetUserProfilesByType(SharedUserType type)
    {
        // The enum is compared through its integer form, which is how the type column is stored.
        return FromUsers(users => users.When<UserRecord>(u => u.Type).IsEqualTo(type.AsInt()).ConvertAll(ToDomain));
    }

    public List<ServerUser> GetUsersByRoles(IEnumerable<string> roles)
    {
        // Runs a subquery: it collects the logins of UserRoleRecord rows whose role matches any of
        // the given names, then selects the users with those logins.
        return FromUsers(users => users.When<UserRecord>(u => u.Login)
            .In<UserRoleRecord>(userRoles => userRoles.When<UserRoleRecord>(r => r.Role).IsEqualToAny(roles).Column(r => r.Login)).ConvertAll(ToDomain));
    }

    public void Grant(ServerUser user, IEnumerable<string> roles)
    {
        // Replaces all of the user's roles with the given list and skips null entries. Unlike
        // SaveRoles, it uses user.Login as given rather than upper-cased.
        OnUserRoles(userRoles =>
        {
            // Delete roles we're about to overwrite
            userRoles.When<UserRoleRecord>(ur => ur.Login).IsEqualTo(user.Login).Delete();
            // reinsert roles
            userRoles.InsertMany(roles.Where(r => r != null).Select(r => new UserRoleRecord(user.Login, r)));
        });
    }

    public void SaveConnectorUserSettings(IReadOnlyCollection<SharedConnectorUserSettings> settings)
    {
        OnConnectorUserSettings(connectorUserSettings =>
        {
            connectorUserSettings.InTransaction(() =>
            {
                // Runs one case-insensitive delete per distinct upper-cased login, so settings for
                // "alice" and "ALICE" cause a single delete. Inside the transaction, the delete
                // and the re-insert commit together.
                foreach (var login in settings.Select(s => s.Login.ToUpper()).Distinct())
                {
                    connectorUserSettings.When<ConnectorUserSettingRecord>(s => s.Login).IsEqualTo(login, ComparisonType.IgnoreCase).Delete();
                }

                // EncryptionService is handed to each record's FromDomain.
                connectorUserSettings.InsertMany(settings.Select(s => ConnectorUserSettingRecord.FromDomain(s, this.EncryptionService)));
            });
        });
    }

    public void SaveCustomProperty(SharedCustomProperty prop)
    {
        OnProperties((properties, _) => properties.InsertOrReplace(PropertyRecord.FromDomain(prop)));
    }

    public void SaveCustomUserProperties(IReadOnlyCollection<SharedCustomUserProperty> props)
    {
        OnProperties((_, userProperties) => userProperties.InTransaction(() =>
        {
            foreach (var prop in props)
            {
                // An Id below 1, such as the 0 that GetCustomUserProperties gives to unset values,
                // marks a new row. Other ids replace the existing row.
                if (prop.Id < 1)
                {
                    userProperties.Insert(UserPropertyRecord.FromDomain(prop));
                }
                else
                {
                    userProperties.InsertOrReplace(UserPropertyRecord.FromDomain(prop));
                }
            }
        }));
    }


    public void SaveRoleTree(SharedRoleTree tree)
    {
        OnRoleTreesAndRoles((roleTrees, roles) =>
        {
            // Deletes the tree row and all of its role rows, then rebuilds them from the given
            // tree.
            roleTrees.When<RoleTreeRecord>(t => t.Name).IsEqualTo(tree.Name).Delete();
            roles.When<RoleRecord>(t => t.RoleTree).IsEqualTo(tree.Name).Delete();
            roleTrees.Insert(RoleTreeRecord.FromDomain(tree));
            // Top-level roles get a null parent. For child roles, the parent's Path is stored as
            // the parent reference, and CreateSharedRoles later matches it against the parent
            // record's Name when it rebuilds the hierarchy.
            foreach (var (parent, r) in this.FindAllRoles(tree)) roles.Insert(RoleRecord.FromDomain(r, tree.Name, parent?.Path));
        });
    }

    public bool SaveUserProfile(ServerUser profile, bool ignoreConflicts = false)
    {
        return FromUsers(users =>
        {
            if (!ignoreConflicts)
            {
                // A conflict exists only when a stored row has a different VersionIdentifier. If
                // no row exists, Otherwise yields false and the save goes ahead.
                var maybe = users.When<UserRecord>(u => u.Login).IsEqualTo(profile.Login).QuerySingle();
                var isConflict = maybe.Select(u => u.VersionIdentifier != profile.VersionIdentifier);
                if (isConflict.Otherwise(() => false)) return false;
            }

            // Assigns the new version to the caller's object, so the caller holds the stamp that
            // the next save will be checked against.
            profile.VersionIdentifier = Guid.NewGuid();
            StoreOrUpdateUser(profile);
            return true;
        });
    }

    public bool SaveUserProfiles(IEnumerable<ServerUser> profiles, bool ignoreConflicts = false)
    {
        // Without ignoreConflicts, only profiles that are new or carry the stored version are
        // kept.
        if (!ignoreConflicts) profiles = this.FindProfilesNotInConflict(profiles);
        foreach (var p in profiles) p.VersionIdentifier = Guid.NewGuid();
        OnUsers(users => users.InsertOrReplaceMany(profiles.Select(UserRecord.FromDomain)));
        // Returns false when nothing was saved, for example when every profile was in conflict.
        return profiles.Any();
    }

    private SharedRoleTree CreateTree(RoleTreeRecord record, IEnumerable<RoleRecord> roles)
    {
        // Starts at a null parent to pick the top-level roles, whose RoleParent is null.
        return new SharedRoleTree { DisplayName = record.DisplayName, InheritChildren = record.InheritChildren, Name = record.Name, Roles = this.CreateSharedRoles(record.Name, null, roles).ToList() };
    }

    private IEnumerable<SharedRole> CreateSharedRoles(string treeName, RoleRecord parent, IEnumerable<RoleRecord> roles)
    {
        // Recurses one level per call: the children of a record are the rows in the same tree
        // whose RoleParent equals that record's Name.
        return roles.Where(r => r.RoleTree == treeName && r.RoleParent == parent?.Name)
            .Select(r => new SharedRole { Path = r.Name, DisplayName = r.DisplayName, Children = this.CreateSharedRoles(treeName, r, roles).ToList() });
    }

    private IEnumerable<(SharedRole, SharedRole)> FindAllRoles(SharedRole role)
    {
        // Pairs each direct child with its parent, then recurses. For A→B→C the result is (A,B)
        // followed by (B,C).
        return role.Children.Select(r => (role, r)).Concat(role.Children.SelectMany(this.FindAllRoles));
    }

    private IEnumerable<(SharedRole, SharedRole)> FindAllRoles(SharedRoleTree tree)
    {
        // Top-level roles are paired with a null parent, and all deeper roles follow through the
        // recursive overload.
        return tree.Roles.Select(r => ((SharedRole)null, r)).Concat(tree.Roles.SelectMany(this.FindAllRoles));
    }

    private IReadOnlyCollection<ServerUser> FindProfilesNotInConflict(IEnumerable<ServerUser> profiles)
    {
        var users = this.GetUserProfiles();

        // Keeps a profile whose login is not stored yet, or one whose login and VersionIdentifier
        // both equal a stored user's. When no users are stored, DefaultIfEmpty supplies a single
        // null user, so the inner Where still runs once and All over the empty list accepts every
        // profile.
        return users.DefaultIfEmpty().SelectMany(user => profiles.Where(profile => users.All(usr => usr.Login != profile.Login) || (profile.Login == user.Login && profile.VersionIdentifier == user.VersionIdentifier)), (user, profile) => profile).ToList();
    }


    private void SaveRoles(CrudTable<UserRoleRecord> userRoles, string login, IEnumerable<SharedRole> roles)
    {
        // The login is upper-cased so that the stored rows match the upper-cased lookups in
        // GetExplicitRoles.
        login = login.ToUpper();
        userRoles.When<UserRoleRecord>(r => r.Login).IsEqualTo(login).Delete();
        // Roles without a Path are skipped.
        userRoles.InsertMany(roles.Where(r => r.Path != null).Select(r => new UserRoleRecord(login, r.Path)));
    }

    public void SetRoles(string profile, IEnumerable<SharedRole> roles)
    {
        OnUserRoles(userRoles =>
        {
            // The delete and the insert for this user commit together.
            userRoles.InTransaction(() => this.SaveRoles(userRoles, profile, roles));
        });
    }

    public void SetRoles(Dictionary<string, List<SharedRole>> userAndRoles)
    {
        OnUserRoles(userRoles =>
        {
            userRoles.InTransaction(() =>
            {
                // All users' replacements share one transaction.
                foreach (var entry in userAndRoles) this.SaveRoles(userRoles, entry.Key, entry.Value);
            });
        });
    }

    public void StoreOrUpdateUser(ServerUser user)
    {
        // Performs no version check. SaveUserProfile calls this only after its own conflict test.
        OnUsers(users => users.InsertOrReplace(UserRecord.FromDomain(user)));
    }

    public void ClearAdUsers(IEnumerable<string> logins)
    {
        using (var connection = this.Store.Connect())
        {
            // Only users flagged AdSynced are removed, matched against the given logins ignoring
            // case. Each login is passed on exactly as it is stored, which is the form
            // DeleteUserFromAllTables needs.
            var usersToRemove = connection.Table<UserRecord>().When(c => c.AdSynced).IsEqualTo(true).Column(u => u.Login).QueryAll()
                .Where(l => logins.Contains(l, StringComparer.OrdinalIgnoreCase)).ToList();

            connection.InTransaction(() =>
            {
                foreach (var login in usersToRemove) this.DeleteUserFromAllTables(login, connection);
            });
        }
    }

    public void DeleteCustomProperty(string name)
    {
        OnProperties((properties, userProperties) =>
        {
            // Removes the per-user values before the definition itself, since no constraint would
            // cascade the delete.
            userProperties.When<UserPropertyRecord>(u => u.Name).IsEqualTo(name).Delete();
            properties.When<PropertyRecord>(p => p.Name).IsEqualTo(name).Delete();
        });
    }

    public void DeleteCustomUserProperty(string name, string login)
    {
        OnProperties((properties, userProperties) =>
        {
            // Removes only the given user's value. The property definition stays.
            userProperties.When<UserPropertyRecord>(u => u.Name).IsEqualTo(name).And(u => u.Login).IsEqualTo(login.ToUpper()).Delete();
        });
    }

    public void DeleteRoleTree(SharedRoleTree sharedRoleTree)
    {
        using (var connection = this.Store.Connect())
        {
            var treeName = sharedRoleTree.Name;
            connection.InTransaction(() =>
            {
                connection.Table<RoleTreeRecord>().When(t => t.Name).IsEqualTo(treeName).Delete();
                connection.Table<RoleRecord>().When(r => r.RoleTree).IsEqualTo(treeName).Delete();
                // Assigned roles are expected to be paths prefixed with the tree name, so tree
                // "Sales" removes "Sales/Lead" but not "SalesOps/Lead".
                connection.Table<UserRoleRecord>().When(r => r.Role).StartsWith(treeName + "/").Delete();
            });
        }
    }

    public void DeleteUserProfile(ServerUser sharedUserProfile)
    {
        // The login is not upper-cased here, so it must already match the stored form.
        var login = sharedUserProfile.Login;
        using (var connection = this.Store.Connect())
        {
            connection.InTransaction(
                () =>
                {
                    this.DeleteUserFromAllTables(login, connection);
                });
        }
    }

    /// <summary>
    /// Deletes by exact login from the five per-user tables. Shared property definitions, role
    /// trees and roles are left in place.
    /// </summary>
    private void DeleteUserFromAllTables(string canonicalizedLogin, ICrudConnection connection)
    {
        connection.Table<UserRecord>().When(u => u.Login).IsEqualTo(canonicalizedLogin).Delete();
        connection.Table<UserPropertyRecord>().When(u => u.Login).IsEqualTo(canonicalizedLogin).Delete();
        connection.Table<UserRoleRecord>().When(u => u.Login).IsEqualTo(canonicalizedLogin).Delete();
        connection.Table<ConnectorUserSettingRecord>().When(u => u.Login).IsEqualTo(canonicalizedLogin).Delete();
        connection.Table<LoginFailureRecord>().When(u => u.Login).IsEqualTo(canonicalizedLogin).Delete();
    }

    public IReadOnlyCollection<SharedConnectorUserSettings> GetConnectorUserSettings(string login)
    {
        // The login is upper-cased to match the stored form.
        return this.FromConnectorUserSettings(settings => settings.When<ConnectorUserSettingRecord>(s => s.Login).IsEqualTo(login.ToUpper()).ConvertAll(s => s.ToDomain()));
    }

    public Dictionary<string, List<SharedConnectorUserSettings>> GetConnectorUsersSettings(IEnumerable<string> logins)
    {
        // Every requested login gets a list, which may be empty. Records are matched against the
        // keys exactly as given, and duplicate logins make ToDictionary throw.
        var result = logins.ToDictionary(login => login, login => new List<SharedConnectorUserSettings>());
        using (var connection = this.Store.Connect())
        {
            // Loads the whole settings table and filters it in memory.
            foreach (var record in connection.Table<ConnectorUserSettingRecord>().QueryAll().Where(record => result.ContainsKey(record.Login)))
            {
                result[record.Login].Add(record.ToDomain());
            }
        }

        return result;
    }

    public List<SharedCustomProperty> GetCustomProperties()
    {
        // Returns properties of every scope, not only User.
        return FromProperties((properties, _) => properties.ConvertAll(this.ToSharedCustomProperty));
    }

    public List<SharedCustomUserProperty> GetCustomUserProperties(string login)
    {
        return FromProperties((properties, userProperties) =>
        {
            // Values are matched ignoring case, and only one value per name is kept so that
            // ToDictionary cannot meet a duplicate key.
            var values = userProperties.When<UserPropertyRecord>(p => p.Login).IsEqualTo(login, ComparisonType.IgnoreCase).QueryAll().Distinct(p => p.Name).ToDictionary(p => p.Name);
            // Returns every User-scope property. If the user has no value for one, it gets Id 0
            // and an empty value, which SaveCustomUserProperties later treats as an insert.
            return properties.When<PropertyRecord>(p => p.Scope).IsEqualTo(SharedCustomPropertyScope.User)
                .ConvertAll(p => this.ToSharedCustomUserProperty(p, login.ToUpper(), values.GetOrNull(p.Name)?.Id ?? 0, values.GetOrNull(p.Name)?.Value ?? ""));
        });
    }

    public Dictionary<string, List<SharedCustomUserProperty>> GetCustomUsersProperties(IEnumerable<string> logins)
    {
        // Null or empty logins are skipped, and duplicate logins make ToDictionary throw.
        var result = logins.Where(l => !string.IsNullOrEmpty(l)).ToDictionary(l => l, _ => new List<SharedCustomUserProperty>());
        using (var connection = this.Store.Connect())
        {
            // Only User-scope definitions are loaded, so values whose property is missing or has
            // another scope are dropped below.
            var properties = connection.Table<PropertyRecord>().When(c => c.Scope).IsEqualTo(SharedCustomPropertyScope.User).QueryAll().ToDictionary(c => c.Name,
                c => c);
            foreach (var v in connection.Table<UserPropertyRecord>().QueryAll().Where(v => !string.IsNullOrEmpty(v.Login) && result.ContainsKey(v.Login)))
                if (properties.ContainsKey(v.Name) && !string.IsNullOrEmpty(v.Login))
                    result[v.Login].Add(this.ToSharedCustomUserProperty(properties[v.Name], v.Login, v.Id, v.Value));
        }

        return result;
    }

    public void AddFailedLoginAttemptForUser(ServerLoginFailureRecord loginFailureRecord)
    {
        // Adds one row for each failed attempt. The rows are removed only by
        // ClearFailedLoginAttemptsForUser or by a user delete.
        OnLoginFailures(loginFailures => loginFailures.Insert(LoginFailureRecord.FromDomain(loginFailureRecord)));
    }

    public IEnumerable<ServerLoginFailureRecord> GetFailedLoginAttemptsForUser(string login)
    {
        // The login is upper-cased to match the stored form.
        return FromLoginFailures(loginFailures => loginFailures.When<LoginFailureRecord>(l => l.Login).IsEqualTo(login.ToUpper()).ConvertAll(l => l.ToDomain()));
    }

    public void ClearFailedLoginAttemptsForUser(string login)
    {
        OnLoginFailures(loginFailures => loginFailures.When<LoginFailureRecord>(f => f.Login).IsEqualTo(login.ToUpper()).Delete());
    }

    private ServerUser ToDomain(UserRecord record)
    {
        return record.ToDomain();
    }


    private SharedCustomUserProperty ToSharedCustomUserProperty(PropertyRecord record, string login, int id, string value)
    {
        // Attaches the full definition so that callers can read its type and columns along with
        // the value.
        return new SharedCustomUserProperty(id, record.Name, login, record.Type, value) { CustomProperty = record.ToDomain() };
    }


    private SharedCustomProperty ToSharedCustomProperty(PropertyRecord record)
    {
        return new SharedCustomProperty(record.Name, record.Type, record.Columns, record.Scope, record.Value);
    }

    /// <summary>
    /// Each On/From wrapper only chooses the table types of the delegate. Store.On runs an action,
    /// while Store.From returns the lambda's result.
    /// </summary>
    private void OnUsers(Action<CrudTable<UserRecord>> action)
    {
        this.Store.On(action);
    }

    private void OnRoleTreesAndRoles(Action<CrudTable<RoleTreeRecord>, CrudTable<RoleRecord>> action)
    {
        this.Store.On(action);
    }

    private void OnUserRoles(Action<CrudTable<UserRoleRecord>> action)
    {
        this.Store.On(action);
    }

    private void OnProperties(Action<CrudTable<PropertyRecord>, CrudTable<UserPropertyRecord>> action)
    {
        this.Store.On(action);
    }

    private void OnConnectorUserSettings(Action<CrudTable<ConnectorUserSettingRecord>> action)
    {
        this.Store.On(action);
    }

    private T FromConnectorUserSettings<T>(Func<CrudTable<ConnectorUserSettingRecord>, T> func)
    {
        return this.Store.From(func);
    }

    private T FromRoleTreesAndRoles<T>(Func<CrudTable<RoleTreeRecord>, CrudTable<RoleRecord>, T> func)
    {
        return this.Store.From(func);
    }

    private T FromLoginFailures<T>(Func<CrudTable<LoginFailureRecord>, T> func)
    {
        return this.Store.From(func);
    }

    private T FromProperties<T>(Func<CrudTable<PropertyRecord>, CrudTable<UserPropertyRecord>, T> func)
    {
        return this.Store.From(func);
    }

    private void OnLoginFailures(Action<CrudTable<LoginFailureRecord>> action)
    {
        this.Store.On(action);
    }

    private T FromUsers<T>(Func<CrudTable<UserRecord>, T> func)
    {
        return this.Store.From(func);
    }

    private T FromRoles<T>(Func<CrudTable<UserRoleRecord>, T> func)
    {
        return this.Store.From(func);
    }
}

// Stand-in for System.DirectoryServices.AccountManagement (Windows only): the principal members the AD
// connector (064) calls, on the System.DirectoryServices stand-in (LDAP through System.DirectoryServices.Protocols).
// A context's name is the LDAP server ("host:port"); its container, when not given, is the server's first
// naming context. Users and groups are found by sAMAccountName, userPrincipalName, cn or distinguished name.
using System.Collections;
using System.DirectoryServices.Protocols;
using System.Net;

namespace System.DirectoryServices.AccountManagement;

/// <summary>
/// Each principal wraps a DirectoryEntry found by the context's Find, which searches under the
/// context's container with an objectClass and identity filter. Reads and writes go through that
/// entry's Properties, and property writes reach the server only on Save; ExpirePasswordNow and the
/// password and membership calls send their own requests.
/// </summary>
public enum ContextType { Machine = 0, Domain = 1, ApplicationDirectory = 2 }

[Flags]
public enum ContextOptions { Negotiate = 1, SimpleBind = 2, SecureSocketLayer = 4, Signing = 8, Sealing = 16, ServerBind = 32 }

public enum IdentityType { SamAccountName = 0, Name = 1, UserPrincipalName = 2, DistinguishedName = 3, Sid = 4, Guid = 5 }

public class PrincipalOperationException : Exception
{
    public PrincipalOperationException(string message, Exception inner = null) : base(message, inner) { }
}

public class PrincipalContext : IDisposable
{
    private readonly DirectoryEntry root;

    public PrincipalContext(ContextType contextType, string name) : this(contextType, name, null, null, null) { }
    public PrincipalContext(ContextType contextType, string name, string container) : this(contextType, name, container, null, null) { }
    public PrincipalContext(ContextType contextType, string name, string userName, string password) : this(contextType, name, null, userName, password) { }
    public PrincipalContext(ContextType contextType, string name, string container, string userName, string password)
    {
        ContextType = contextType;
        Name = name;
        UserName = userName;
        try
        {
            var server = new DirectoryEntry($"LDAP://{name}/", userName, password);
            Container = container ?? server.NamingContext();
            root = new DirectoryEntry($"LDAP://{name}/{Container}", userName, password);
        }
        catch (Exception e)
        {
            throw new PrincipalOperationException(e.Message, e);
        }
    }

    /// <summary>
    /// Options are ignored here, so no SSL, signing or sealing is applied, unlike the library.
    /// </summary>
    public PrincipalContext(ContextType contextType, string name, string container, ContextOptions options, string userName, string password) : this(contextType, name, container, userName, password) { }

    public ContextType ContextType { get; }
    public string Name { get; }
    public string Container { get; }
    public string UserName { get; }
    /// <summary>
    /// Gives back the name passed in, where the library reports the server it actually connected
    /// to.
    /// </summary>
    public string ConnectedServer => Name;

    internal DirectoryEntry Root => root;

    /// <summary>
    /// Binds as the user (a distinguished name, or the user found by it under the context's container)
    /// with the given password.
    /// </summary>
    public bool ValidateCredentials(string userName, string password)
    {
        var dn = userName != null && userName.Contains('=') ? userName : Find(IdentityType.SamAccountName, userName, "user")?.DistinguishedName;
        if (dn == null || string.IsNullOrEmpty(password))
            return false;
        try
        {
            using (DirectoryEntry.Connect(Name, dn, password))
                return true;
        }
        catch (DirectoryServicesCOMException e) when (e.InnerException is LdapException { ErrorCode: 49 })
        {
            return false;
        }
    }

    internal DirectoryEntry Find(IdentityType? identityType, string value, string objectClass)
    {
        var escaped = DirectoryEntry.Escape(value ?? "");
        // Sid and Guid fall to the last branch and match name fields here, unlike the library,
        // which matches the security identifier or the GUID.
        var identity = identityType switch
        {
            IdentityType.SamAccountName => $"(sAMAccountName={escaped})",
            IdentityType.Name => $"(cn={escaped})",
            IdentityType.UserPrincipalName => $"(userPrincipalName={escaped})",
            IdentityType.DistinguishedName => $"(entryDN={escaped})",
            _ => $"(|(sAMAccountName={escaped})(userPrincipalName={escaped})(cn={escaped}))"
        };
        using var searcher = new DirectorySearcher(root, $"(&(objectClass={objectClass}){identity})");
        return searcher.FindOne()?.GetDirectoryEntry();
    }

    public void Dispose() => root?.Close();
}

public abstract class Principal : IDisposable
{
    protected Principal(PrincipalContext context, DirectoryEntry entry)
    {
        Context = context;
        Entry = entry;
    }

    internal DirectoryEntry Entry { get; }
    public PrincipalContext Context { get; }

    private string Get(string name) => Entry.Properties[name].Value?.ToString();

    public string SamAccountName { get => Get("sAMAccountName"); set => Entry.Properties["sAMAccountName"].Value = value; }
    public string Name => Get("cn");
    public string DisplayName { get => Get("displayName"); set => Entry.Properties["displayName"].Value = value; }
    public string Description { get => Get("description"); set => Entry.Properties["description"].Value = value; }
    public string DistinguishedName => Entry.DistinguishedName;
    public string UserPrincipalName { get => Get("userPrincipalName"); set => Entry.Properties["userPrincipalName"].Value = value; }

    public object GetUnderlyingObject() => Entry;

    public PrincipalSearchResult<Principal> GetGroups() =>
        new(((IEnumerable)Entry.Invoke("Groups")).Cast<DirectoryEntry>().Select(g => (Principal)new GroupPrincipal(Context, g)));

    public bool IsMemberOf(GroupPrincipal group) => Entry.Properties["memberOf"].Contains(group.DistinguishedName);

    public void Save() => Entry.CommitChanges();

    public void Delete() => Entry.DeleteTree();

    public override string ToString() => Name;

    public void Dispose() => Entry.Close();
}

public abstract class AuthenticablePrincipal : Principal
{
    private const int AccountDisable = 0x0002;

    protected AuthenticablePrincipal(PrincipalContext context, DirectoryEntry entry) : base(context, entry) { }

    /// <summary>userAccountControl without the disable flag; set changes only that flag.</summary>
    public bool? Enabled
    {
        get => (int.Parse(Entry.Properties["userAccountControl"].Value?.ToString() ?? "0") & AccountDisable) == 0;
        set
        {
            var control = int.Parse(Entry.Properties["userAccountControl"].Value?.ToString() ?? "512");
            Entry.Properties["userAccountControl"].Value = (value == true ? control & ~AccountDisable : control | AccountDisable).ToString();
        }
    }

    public void SetPassword(string newPassword) => Entry.Invoke("SetPassword", newPassword);

    public void ChangePassword(string oldPassword, string newPassword) => Entry.Invoke("ChangePassword", oldPassword, newPassword);

    /// <summary>pwdLastSet 0: the password must be changed at the next logon.</summary>
    public void ExpirePasswordNow()
    {
        Entry.Properties["pwdLastSet"].Value = "0";
        Entry.CommitChanges();
    }
}

public class UserPrincipal : AuthenticablePrincipal
{
    internal UserPrincipal(PrincipalContext context, DirectoryEntry entry) : base(context, entry) { }

    public string EmailAddress { get => Entry.Properties["mail"].Value?.ToString(); set => Entry.Properties["mail"].Value = value; }
    public string GivenName { get => Entry.Properties["givenName"].Value?.ToString(); set => Entry.Properties["givenName"].Value = value; }
    public string Surname { get => Entry.Properties["sn"].Value?.ToString(); set => Entry.Properties["sn"].Value = value; }

    public static UserPrincipal FindByIdentity(PrincipalContext context, string identityValue) => Wrap(context, context.Find(null, identityValue, "user"));

    public static UserPrincipal FindByIdentity(PrincipalContext context, IdentityType identityType, string identityValue) => Wrap(context, context.Find(identityType, identityValue, "user"));

    private static UserPrincipal Wrap(PrincipalContext context, DirectoryEntry entry) => entry == null ? null : new UserPrincipal(context, entry);
}

public class GroupPrincipal : Principal
{
    internal GroupPrincipal(PrincipalContext context, DirectoryEntry entry) : base(context, entry) { }

    public PrincipalCollection Members => new(this);

    public bool? IsSecurityGroup => (long.Parse(Entry.Properties["groupType"].Value?.ToString() ?? "0") & 0x80000000) != 0;

    /// <summary>
    /// Every member is wrapped as a UserPrincipal, nested groups included, where the library
    /// returns a GroupPrincipal for a group.
    /// </summary>
    public PrincipalSearchResult<Principal> GetMembers() =>
        new(((IEnumerable)Entry.Invoke("members")).Cast<DirectoryEntry>().Select(m => (Principal)new UserPrincipal(Context, m)));

    public static GroupPrincipal FindByIdentity(PrincipalContext context, string identityValue) => Wrap(context, context.Find(null, identityValue, "group"));

    public static GroupPrincipal FindByIdentity(PrincipalContext context, IdentityType identityType, string identityValue) => Wrap(context, context.Find(identityType, identityValue, "group"));

    private static GroupPrincipal Wrap(PrincipalContext context, DirectoryEntry entry) => entry == null ? null : new GroupPrincipal(context, entry);
}

public class PrincipalCollection : IEnumerable<Principal>
{
    private readonly GroupPrincipal group;

    internal PrincipalCollection(GroupPrincipal group) => this.group = group;

    public int Count => group.Entry.Properties["member"].Count;

    public void Add(Principal principal) => group.Entry.Invoke("Add", principal.Entry.Path);

    /// <summary>
    /// Looks up users only, where the library finds any kind of principal; a missing one ends in a
    /// NullReferenceException on principal.Entry rather than the library's
    /// NoMatchingPrincipalException.
    /// </summary>
    public void Add(PrincipalContext context, IdentityType identityType, string identityValue) => Add(UserPrincipal.FindByIdentity(context, identityType, identityValue));

    /// <summary>
    /// Always returns true, where the library returns false when the principal was not a member.
    /// </summary>
    public bool Remove(Principal principal)
    {
        group.Entry.Invoke("Remove", principal.Entry.Path);
        return true;
    }

    public bool Contains(Principal principal) => group.Entry.Properties["member"].Contains(principal.DistinguishedName);

    public IEnumerator<Principal> GetEnumerator() => group.GetMembers().GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public class PrincipalSearchResult<T> : IEnumerable<T>, IDisposable
{
    private readonly List<T> results;

    internal PrincipalSearchResult(IEnumerable<T> results) => this.results = results.ToList();

    public IEnumerator<T> GetEnumerator() => results.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public void Dispose() { }
}

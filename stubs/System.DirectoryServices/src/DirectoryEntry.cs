// Stand-in for System.DirectoryServices (Windows ADSI, which throws off Windows): the members the AD
// connector (064) calls, handed on to an LDAP server such as slapd through System.DirectoryServices.Protocols.
// A path is "LDAP://host:port/distinguished-name"; the user names a DN the server binds. What an Active
// Directory server does by itself (objectClass chain of a new entry, userAccountControl 546 on a new user,
// pwdLastSet on a password change, the memberOf back-link, the ADSI methods SetPassword, ChangePassword,
// Groups, members, Add, Remove) is done here with plain LDAP operations.
using System.Collections;
using System.DirectoryServices.Protocols;
using System.Net;
using System.Runtime.InteropServices;

namespace System.DirectoryServices;

/// <summary>
/// Each entry parses its path into a server and a DN. It opens one LDAP connection on first use
/// with its own credentials and loads its attributes with a base search on the first Properties
/// read. CommitChanges writes changes back as an add or a modify request, while renames, moves and
/// the ADSI methods send their own requests and drop the cached properties.
/// </summary>
[Flags]
public enum AuthenticationTypes { None = 0, Secure = 1, Encryption = 2, SecureSocketsLayer = 2, ReadonlyServer = 4, Anonymous = 16, FastBind = 32, Signing = 64, Sealing = 128, Delegation = 256, ServerBind = 512 }

public enum SearchScope { Base = 0, OneLevel = 1, Subtree = 2 }

public class DirectoryServicesCOMException : COMException
{
    public DirectoryServicesCOMException(string message, Exception inner = null) : base(message, inner) { }
    /// <summary>
    /// Repeats Message, which already carries the server's error text when there is one.
    /// </summary>
    public string ExtendedErrorMessage => Message;
}

public class DirectoryEntry : IDisposable
{
    private static readonly string[] BinaryAttributes = { "objectSid", "objectGUID", "nTSecurityDescriptor", "unicodePwd" };
    private string server;
    private string dn;
    private LdapConnection connection;
    private PropertyCollection properties;
    private bool isNew;

    public DirectoryEntry() { }
    public DirectoryEntry(string path) : this(path, null, (string)null) { }
    public DirectoryEntry(string path, string username, string password) : this(path, username, password, AuthenticationTypes.Secure) { }
    public DirectoryEntry(string path, string username, string password, AuthenticationTypes authenticationType)
    {
        Username = username;
        Password = password;
        AuthenticationType = authenticationType;
        Path = path;
    }

    /// <summary>Wraps a native object handed out by Invoke (Groups, members): another entry.</summary>
    public DirectoryEntry(object adsObject) : this(((DirectoryEntry)adsObject).Path, ((DirectoryEntry)adsObject).Username, ((DirectoryEntry)adsObject).Password, ((DirectoryEntry)adsObject).AuthenticationType) { }

    private DirectoryEntry(string server, string dn, DirectoryEntry credentials) : this($"LDAP://{server}/{dn}", credentials.Username, credentials.Password, credentials.AuthenticationType)
    {
    }

    public string Username { get; set; }
    public string Password { get; set; }
    public AuthenticationTypes AuthenticationType { get; set; }

    public string Path
    {
        get => $"LDAP://{server}/{dn}";
        set
        {
            var rest = value ?? "";
            var scheme = rest.IndexOf("://", StringComparison.Ordinal);
            if (scheme >= 0) rest = rest[(scheme + 3)..];
            var slash = rest.IndexOf('/');
            if (slash < 0 && !rest.Contains('=')) { server = rest; dn = ""; }
            else if (slash < 0) dn = rest;
            else { server = rest[..slash]; dn = rest[(slash + 1)..]; }
            properties = null;
        }
    }

    internal string DistinguishedName => dn;
    internal string Server => server;

    /// <summary>The relative name, e.g. "CN=Ann Lee".</summary>
    public string Name => SplitDn(dn)[0];

    public string SchemaClassName { get; private set; }

    /// <summary>
    /// Returns the entry itself rather than an ADSI COM object.
    /// </summary>
    public object NativeObject => this;

    public PropertyCollection Properties => properties ??= Load();

    public DirectoryEntries Children => new(this);

    public DirectoryEntry Parent
    {
        get
        {
            var parts = SplitDn(dn);
            return new DirectoryEntry(server, string.Join(",", parts.Skip(1)), this);
        }
    }

    internal LdapConnection Connection => connection ??= Connect(server, Username, Password);

    internal static LdapConnection Connect(string server, string user, string password)
    {
        var parts = server.Split(':');
        var identifier = new LdapDirectoryIdentifier(parts[0], parts.Length > 1 ? int.Parse(parts[1]) : 389);
        // AuthenticationType is not read: a named user always gets a simple bind without TLS,
        // where ADSI would use Negotiate for Secure and SSL for SecureSocketsLayer.
        var result = string.IsNullOrEmpty(user)
            ? new LdapConnection(identifier) { AuthType = AuthType.Anonymous }
            : new LdapConnection(identifier, new NetworkCredential(user, password ?? ""), AuthType.Basic);
        result.SessionOptions.ProtocolVersion = 3;
        try
        {
            result.Bind();
        }
        catch (LdapException e)
        {
            result.Dispose();
            throw new DirectoryServicesCOMException(e.Message, e);
        }
        return result;
    }

    internal static string[] SplitDn(string dn)
    {
        var parts = new List<string>();
        var start = 0;
        for (var i = 0; i < dn.Length; i++)
        {
            if (dn[i] == '\\') i++;
            else if (dn[i] == ',') { parts.Add(dn[start..i].Trim()); start = i + 1; }
        }
        parts.Add(dn[start..].Trim());
        return parts.ToArray();
    }

    internal DirectoryResponse Send(DirectoryRequest request)
    {
        try
        {
            return Connection.SendRequest(request);
        }
        catch (DirectoryOperationException e)
        {
            throw new DirectoryServicesCOMException(e.Message + (string.IsNullOrEmpty(e.Response?.ErrorMessage) ? "" : ": " + e.Response.ErrorMessage), e);
        }
    }

    private PropertyCollection Load()
    {
        var result = new PropertyCollection(this);
        if (isNew || string.IsNullOrEmpty(dn))
            return result;
        var response = (SearchResponse)Send(new SearchRequest(dn, "(objectClass=*)", Protocols.SearchScope.Base, null));
        foreach (var value in Values(response.Entries[0]))
            result.Loaded(value.Key, value.Value);
        SchemaClassName = result["objectClass"].Cast<object>().LastOrDefault()?.ToString();
        // Computed by an Active Directory server: the entry's own name and its groups.
        result.Loaded("distinguishedName", new List<object> { dn });
        result.Loaded("name", new List<object> { Name[(Name.IndexOf('=') + 1)..] });
        result.Loaded("memberOf", GroupsOf(dn).Cast<object>().ToList());
        return result;
    }

    internal static Dictionary<string, List<object>> Values(SearchResultEntry entry)
    {
        var values = new Dictionary<string, List<object>>(StringComparer.OrdinalIgnoreCase);
        foreach (DirectoryAttribute attribute in entry.Attributes.Values)
        {
            var binary = BinaryAttributes.Contains(attribute.Name, StringComparer.OrdinalIgnoreCase);
            values[attribute.Name] = attribute.GetValues(binary ? typeof(byte[]) : typeof(string)).ToList();
        }
        return values;
    }

    internal string NamingContext()
    {
        var response = (SearchResponse)Send(new SearchRequest("", "(objectClass=*)", Protocols.SearchScope.Base, "namingContexts"));
        var contexts = response.Entries[0].Attributes["namingContexts"].GetValues(typeof(string)).Cast<string>();
        return contexts.FirstOrDefault(c => dn.EndsWith(c, StringComparison.OrdinalIgnoreCase)) ?? contexts.First();
    }

    internal List<string> GroupsOf(string memberDn)
    {
        var filter = $"(member={Escape(memberDn)})";
        var response = (SearchResponse)Send(new SearchRequest(NamingContext(), filter, Protocols.SearchScope.Subtree, "1.1"));
        return response.Entries.Cast<SearchResultEntry>().Select(e => e.DistinguishedName).ToList();
    }

    internal static string Escape(string value) =>
        value.Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");

    /// <summary>Writes the changed properties (all of them for a new entry) to the server.</summary>
    public void CommitChanges()
    {
        var changed = properties?.Changed().ToList() ?? new List<PropertyValueCollection>();
        if (isNew)
        {
            var add = new AddRequest(dn);
            var classes = SchemaClassName switch
            {
                "user" => new[] { "top", "user" },
                "group" => new[] { "top", "group" },
                _ => new[] { "top", SchemaClassName }
            };
            add.Attributes.Add(new DirectoryAttribute("objectClass", classes));
            var rdn = Name.Split('=', 2);
            if (!changed.Any(p => p.PropertyName.Equals(rdn[0], StringComparison.OrdinalIgnoreCase)))
                add.Attributes.Add(new DirectoryAttribute(rdn[0], rdn[1]));
            if (SchemaClassName == "user" && !changed.Any(p => p.PropertyName.Equals("userAccountControl", StringComparison.OrdinalIgnoreCase)))
                add.Attributes.Add(new DirectoryAttribute("userAccountControl", "546"));
            if (SchemaClassName is "user" or "group" && !changed.Any(p => p.PropertyName.Equals("objectCategory", StringComparison.OrdinalIgnoreCase)))
                add.Attributes.Add(new DirectoryAttribute("objectCategory", SchemaClassName == "user" ? "person" : "group"));
            foreach (var property in changed.Where(p => p.Count > 0))
                add.Attributes.Add(Attribute(property.PropertyName, property.Cast<object>()));
            Send(add);
            isNew = false;
        }
        else if (changed.Count > 0)
        {
            var modify = new ModifyRequest(dn);
            foreach (var property in changed)
            {
                var modification = Attribute(property.PropertyName, property.Cast<object>());
                modification.Operation = DirectoryAttributeOperation.Replace;
                modify.Modifications.Add(modification);
            }
            Send(modify);
        }
        properties = null;
    }

    private static DirectoryAttributeModification Attribute(string name, IEnumerable<object> values)
    {
        var attribute = new DirectoryAttributeModification { Name = name };
        foreach (var value in values)
        {
            if (value is byte[] bytes) attribute.Add(bytes);
            else if (value is bool flag) attribute.Add(flag ? "TRUE" : "FALSE");
            else attribute.Add(Convert.ToString(value, Globalization.CultureInfo.InvariantCulture));
        }
        return attribute;
    }

    internal DirectoryEntry NewChild(string name, string schemaClassName) =>
        new(server, name + "," + dn, this) { isNew = true, SchemaClassName = schemaClassName, properties = new PropertyCollection(null) };

    public void RefreshCache() => properties = null;

    /// <summary>
    /// The names are ignored: the whole cache is dropped and reloaded on the next read, where ADSI
    /// fetches just the named properties.
    /// </summary>
    public void RefreshCache(string[] propertyNames) => properties = null;

    public void MoveTo(DirectoryEntry newParent) => MoveTo(newParent, null);

    public void MoveTo(DirectoryEntry newParent, string newName)
    {
        var name = newName ?? Name;
        Send(new ModifyDNRequest(dn, newParent.dn, name));
        dn = name + "," + newParent.dn;
        properties = null;
    }

    public void Rename(string newName)
    {
        var parent = string.Join(",", SplitDn(dn).Skip(1));
        Send(new ModifyDNRequest(dn, parent, newName));
        dn = newName + "," + parent;
        properties = null;
    }

    public void DeleteTree()
    {
        foreach (DirectoryEntry child in Children)
            child.DeleteTree();
        // Deletes children one request at a time, depth first, so a failure part way leaves the
        // deeper entries already gone, where ADSI asks the server for a single tree delete.
        Send(new DeleteRequest(dn));
    }

    internal void Delete() => Send(new DeleteRequest(dn));

    /// <summary>The ADSI methods of a user or group object.</summary>
    public object Invoke(string methodName, params object[] args)
    {
        switch (methodName.ToLowerInvariant())
        {
            case "setpassword":
                SetPassword(args[0]?.ToString());
                return null;
            case "changepassword":
                var passwords = args.Length == 1 && args[0] is object[] pair ? pair : args;
                // The old password is only checked by binding as the user; the new one is then
                // written with this entry's credentials as a replace, not as the user's own
                // change.
                using (Connect(server, dn, passwords[0]?.ToString()))
                {
                }
                SetPassword(passwords[1]?.ToString());
                return null;
            case "groups":
                // Returns a list of DirectoryEntry objects rather than ADSI COM objects; the
                // DirectoryEntry(object) constructor accepts them.
                return GroupsOf(dn).Select(g => new DirectoryEntry(server, g, this)).ToList();
            case "members":
                return Properties["member"].Cast<object>().Select(m => new DirectoryEntry(server, m.ToString(), this)).ToList();
            case "add":
            case "remove":
                var member = new DirectoryEntry(args[0].ToString()).dn;
                var modify = new ModifyRequest(dn, methodName.Equals("add", StringComparison.OrdinalIgnoreCase) ? DirectoryAttributeOperation.Add : DirectoryAttributeOperation.Delete, "member", member);
                Send(modify);
                properties = null;
                return null;
            default:
                throw new DirectoryServicesCOMException($"Unknown name: {methodName}");
        }
    }

    private void SetPassword(string password)
    {
        Send(new ModifyRequest(dn, DirectoryAttributeOperation.Replace, "userPassword", password ?? ""));
        Send(new ModifyRequest(dn, DirectoryAttributeOperation.Replace, "pwdLastSet", DateTime.UtcNow.ToFileTimeUtc().ToString()));
        properties = null;
    }

    /// <summary>
    /// ADSI's computed properties: PasswordExpirationDate is the last password change plus the
    /// domain's maxPwdAge (a negative count of 100 ns ticks), AccountDisabled reads userAccountControl.
    /// </summary>
    public object InvokeGet(string propertyName)
    {
        switch (propertyName.ToLowerInvariant())
        {
            case "passwordexpirationdate":
                var lastSet = Properties["pwdLastSet"].Value?.ToString();
                if (string.IsNullOrEmpty(lastSet))
                    throw new DirectoryServicesCOMException("The directory property cannot be found in the cache.");
                var domain = new DirectoryEntry(server, NamingContext(), this);
                var maxAge = domain.Properties["maxPwdAge"].Value?.ToString();
                var age = string.IsNullOrEmpty(maxAge) ? TimeSpan.Zero : TimeSpan.FromTicks(-long.Parse(maxAge));
                return DateTime.FromFileTimeUtc(long.Parse(lastSet)).Add(age).ToLocalTime();
            case "accountdisabled":
                return (int.Parse(Properties["userAccountControl"].Value?.ToString() ?? "0") & 2) != 0;
            default:
                return Properties[propertyName].Value;
        }
    }

    public void InvokeSet(string propertyName, params object[] args)
    {
        Properties[propertyName].Value = args.Length == 1 ? args[0] : args;
    }

    public void Close()
    {
        connection?.Dispose();
        connection = null;
    }

    public void Dispose() => Close();
}

public class DirectoryEntries : IEnumerable
{
    private readonly DirectoryEntry parent;

    internal DirectoryEntries(DirectoryEntry parent) => this.parent = parent;

    public DirectoryEntry Add(string name, string schemaClassName) => parent.NewChild(name, schemaClassName);

    public DirectoryEntry Find(string name) => this.Cast<DirectoryEntry>().FirstOrDefault(e => e.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
        ?? throw new DirectoryServicesCOMException("There is no such object on the server.");

    public void Remove(DirectoryEntry entry) => entry.Delete();

    public IEnumerator GetEnumerator()
    {
        var response = (SearchResponse)parent.Send(new SearchRequest(parent.DistinguishedName, "(objectClass=*)", Protocols.SearchScope.OneLevel, "1.1"));
        return response.Entries.Cast<SearchResultEntry>().Select(e => new DirectoryEntry($"LDAP://{parent.Server}/{e.DistinguishedName}", parent.Username, parent.Password, parent.AuthenticationType)).GetEnumerator();
    }
}

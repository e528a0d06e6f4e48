// Stand-in for System.DirectoryServices (see DirectoryEntry.cs): LDAP searches below an entry, with the
// attributes an Active Directory server computes (distinguishedName, name, memberOf) added to each result.
using System.Collections;
using System.Collections.Specialized;
using System.DirectoryServices.Protocols;

namespace System.DirectoryServices;

public class DirectorySearcher : IDisposable
{
    public DirectorySearcher() { }
    public DirectorySearcher(DirectoryEntry searchRoot) => SearchRoot = searchRoot;
    public DirectorySearcher(string filter) => Filter = filter;
    public DirectorySearcher(DirectoryEntry searchRoot, string filter) : this(searchRoot) => Filter = filter;
    public DirectorySearcher(DirectoryEntry searchRoot, string filter, string[] propertiesToLoad) : this(searchRoot, filter) => PropertiesToLoad.AddRange(propertiesToLoad ?? Array.Empty<string>());
    public DirectorySearcher(DirectoryEntry searchRoot, string filter, string[] propertiesToLoad, SearchScope scope) : this(searchRoot, filter, propertiesToLoad) => SearchScope = scope;

    public DirectoryEntry SearchRoot { get; set; }
    public string Filter { get; set; } = "(objectClass=*)";
    public StringCollection PropertiesToLoad { get; } = new();
    public SearchScope SearchScope { get; set; } = SearchScope.Subtree;
    public int SizeLimit { get; set; }
    /// <summary>
    /// PageSize is never read in this stub, so every search goes out as one request; the real
    /// DirectorySearcher requests paged results when PageSize is above zero.
    /// </summary>
    public int PageSize { get; set; }

    public SearchResult FindOne()
    {
        var found = Search(1);
        return found.Count == 0 ? null : found[0];
    }

    public SearchResultCollection FindAll() => new(Search(SizeLimit));

    private List<SearchResult> Search(int limit)
    {
        var root = SearchRoot;
        var attributes = PropertiesToLoad.Count == 0 ? null : PropertiesToLoad.Cast<string>().ToArray();
        // Active Directory's distinguishedName attribute is the LDAP server's entryDN.
        var filter = string.IsNullOrEmpty(Filter) ? "(objectClass=*)" : Filter.Replace("(distinguishedName=", "(entryDN=", StringComparison.OrdinalIgnoreCase);
        var request = new SearchRequest(root.DistinguishedName, filter, (Protocols.SearchScope)(int)SearchScope, attributes);
        if (limit > 0)
            request.SizeLimit = limit;
        SearchResponse response;
        try
        {
            response = (SearchResponse)root.Connection.SendRequest(request);
        }
        catch (DirectoryOperationException e) when (e.Response?.ResultCode == ResultCode.SizeLimitExceeded)
        {
            response = (SearchResponse)e.Response;
        }
        catch (DirectoryOperationException e) when (e.Response?.ResultCode == ResultCode.NoSuchObject)
        {
            // A search root that does not exist gives an empty result in this stub, whereas the
            // real DirectorySearcher throws a DirectoryServicesCOMException.
            return new List<SearchResult>();
        }
        catch (DirectoryOperationException e)
        {
            throw new DirectoryServicesCOMException(e.Message, e);
        }
        return response.Entries.Cast<SearchResultEntry>().Select(entry =>
        {
            var values = DirectoryEntry.Values(entry);
            values["distinguishedName"] = new List<object> { entry.DistinguishedName };
            values["adspath"] = new List<object> { $"LDAP://{root.Server}/{entry.DistinguishedName}" };
            var rdn = DirectoryEntry.SplitDn(entry.DistinguishedName)[0];
            values["name"] = new List<object> { rdn[(rdn.IndexOf('=') + 1)..] };
            if (attributes == null || attributes.Contains("memberOf", StringComparer.OrdinalIgnoreCase))
                values["memberOf"] = root.GroupsOf(entry.DistinguishedName).Cast<object>().ToList();
            return new SearchResult(root, entry.DistinguishedName, values);
        }).ToList();
    }

    /// <summary>
    /// Dispose does nothing in this stub; the real DirectorySearcher releases resources it holds,
    /// such as a search root it created itself.
    /// </summary>
    public void Dispose() { }
}

public class SearchResult
{
    private readonly DirectoryEntry root;

    internal SearchResult(DirectoryEntry root, string dn, Dictionary<string, List<object>> values)
    {
        this.root = root;
        Path = $"LDAP://{root.Server}/{dn}";
        Properties = new ResultPropertyCollection(values);
    }

    public string Path { get; }

    public ResultPropertyCollection Properties { get; }

    public DirectoryEntry GetDirectoryEntry() => new(Path, root.Username, root.Password, root.AuthenticationType);
}

public class SearchResultCollection : ReadOnlyCollectionBase, IDisposable
{
    internal SearchResultCollection(IEnumerable<SearchResult> results) => InnerList.AddRange(results.ToList());

    public SearchResult this[int index] => (SearchResult)InnerList[index];

    public void Dispose() { }
}

public class ResultPropertyCollection : IEnumerable
{
    private readonly Dictionary<string, List<object>> values;

    internal ResultPropertyCollection(Dictionary<string, List<object>> values) => this.values = values;

    public ResultPropertyValueCollection this[string name] => new(values.TryGetValue(name, out var found) ? found : new List<object>());

    public bool Contains(string propertyName) => values.ContainsKey(propertyName);

    public ICollection PropertyNames => values.Keys.ToList();

    public ICollection Values => values.Values.Select(v => new ResultPropertyValueCollection(v)).ToList();

    public int Count => values.Count;

    /// <summary>
    /// Enumeration yields the value collections in this stub, whereas the real
    /// ResultPropertyCollection, a DictionaryBase, yields DictionaryEntry pairs.
    /// </summary>
    public IEnumerator GetEnumerator() => Values.GetEnumerator();
}

public class ResultPropertyValueCollection : ReadOnlyCollectionBase
{
    internal ResultPropertyValueCollection(IEnumerable<object> values) => InnerList.AddRange(values.ToList());

    public object this[int index] => InnerList[index];

    public bool Contains(object value) => InnerList.Contains(value);
}

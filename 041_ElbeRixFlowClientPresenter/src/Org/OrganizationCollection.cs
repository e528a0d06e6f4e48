/*
 * Lists organizations from the querist, optionally filtered by a case-insensitive substring of
 * each name, and wraps each id in an Organization.
 */
namespace ElbeRix.Flow.Client.Presenter.Org;

public class OrganizationCollection
{
    readonly string _searchText;
    readonly IOrganizationViewQuerist _querist;

    public OrganizationCollection(IOrganizationViewQuerist querist)
    {
        _querist = querist;
        _searchText = string.Empty;
    }

    public OrganizationCollection(IOrganizationViewQuerist querist, string searchText)
    {
        _querist = querist;
        _searchText = searchText;
    }

    /// <summary>
    /// Evaluated again on each enumeration; a null or empty search text returns every id
    /// unfiltered.
    /// </summary>
    public IEnumerable<Organization> Organizations =>
        !string.IsNullOrEmpty(_searchText) ?
            _querist.OrganizationIds
            .Where(orgId => _querist.NameOfOrganization(orgId).Contains(_searchText, StringComparison.OrdinalIgnoreCase))
            .Select(orgId => new Organization(_querist, orgId))
        :
            _querist.OrganizationIds.Select(orgId => new Organization(_querist, orgId));

    /// <summary>
    /// True only with six or more organizations; the count enumerates the ids each time.
    /// </summary>
    public bool IsSearchable => _querist.OrganizationIds.Count() > 5;
}

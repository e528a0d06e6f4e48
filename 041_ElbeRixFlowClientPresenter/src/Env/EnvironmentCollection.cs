/*
 * Filters and orders the querist's environments for display. Environments is rebuilt on every
 * enumeration, so results track the querist's current data.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Env;

public class EnvironmentCollection(IEnvironmentViewQuerist querist, string searchText = "")
{
    /// <summary>
    /// List.IndexOf is case-sensitive, so an unknown or differently cased type gets -1 and sorts
    /// ahead of dev within the same SortOrder.
    /// </summary>
    private static readonly List<string> TypeSortOrder = new() { "dev", "test", "prod" };

    public IEnumerable<Environment> Environments =>
        querist.EnvironmentIds
            .Select(envId => new Environment(querist, envId))
            .Where(env => string.IsNullOrEmpty(searchText) ||
                          env.Name.Contains(searchText, StringComparison.OrdinalIgnoreCase) ||
                          env.Type.Contains(searchText, StringComparison.OrdinalIgnoreCase))
            .OrderBy(x => x.SortOrder)
            .ThenBy(x => TypeSortOrder.IndexOf(x.Type))
            .ThenBy(x => x.Name);

    /// <summary>
    /// Search is offered only above five ids: six gives true, five gives false.
    /// </summary>
    public bool IsSearchable => querist.EnvironmentIds.Count() > 5;

    public bool HasMultipleOrganizations => querist.HasMultipleOrganizations;
}

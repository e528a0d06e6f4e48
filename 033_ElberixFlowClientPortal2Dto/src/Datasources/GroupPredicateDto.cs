/*
 * Grouping instruction: the column code to group by and its sort order.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Datasources;

public class GroupPredicateDto
{
    public string Code { get; set; }
    public SortOrder Order { get; set; }
}

/*
 * Sort instruction: the column code and its sort order.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Datasources;

public class SortPredicateDto
{
    public string Code { get; set; }
    public SortOrder Order { get; set; }
}

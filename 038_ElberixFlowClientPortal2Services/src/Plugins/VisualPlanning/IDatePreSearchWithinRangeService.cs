/*
 * Declares building a search predicate over task start and end columns for a given start and end
 * date.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;

namespace Elberix.Flow.Client.Portal2.Services.Plugins.VisualPlanning
{
    public interface IDatePreSearchWithinRangeService
    {
        SearchPredicateDto PrepareTasksPreSearch(string taskStartColumnName, string taskEndColumnName, DateTime start, DateTime end);
    }
}

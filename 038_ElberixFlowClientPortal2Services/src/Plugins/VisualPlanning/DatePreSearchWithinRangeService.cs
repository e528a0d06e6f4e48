using Elberix.Flow.Client.Portal2.Dto.Datasources;

namespace Elberix.Flow.Client.Portal2.Services.Plugins.VisualPlanning
{
    /// <summary>
    /// Builds a search for tasks that overlap the range from start to end.
    /// </summary>
    public abstract class DatePreSearchWithinRangeService : IDatePreSearchWithinRangeService
    {
        public SearchPredicateDto PrepareTasksPreSearch(string taskStartColumnName, string taskEndColumnName, DateTime start, DateTime end)
        {
            // The format has no time zone or fractional seconds. For example, 5 March 2024 at
            // 14:07:09 becomes "2024-03-05T14:07:09".
            const string dateFormat = "yyyy-MM-ddTHH:mm:ss";
            return new SearchPredicateDto
            {
                Logic = SearchLogic.AND,
                Predicates = new List<SearchPredicateDto>
                {
                    new()
                    {
                        // The filter keeps rows where the task end is at or after the start value
                        // and the task start is at or before the end value. Example: start is
                        // 10:00 and end is 12:00. Tasks from 09:00 to 13:00, from 10:30 to 11:00
                        // and from 11:00 to 14:00 match, but a task from 08:00 to 09:00 does not.
                        Key = taskEndColumnName,
                        Editor = EditorType.DateTime,
                        Operator = SearchOperator.gte,
                        Value = (start).ToString(dateFormat)
                    },
                    new()
                    {
                        Key = taskStartColumnName,
                        Editor = EditorType.DateTime,
                        Operator = SearchOperator.lte,
                        Value = (end).ToString(dateFormat)
                    }
                }
            };
        }
    }
}

/*
 * Converts between the portal's data source DTOs and the shared workflow communication types. The
 * Create methods fill a DataSourceExecutionResultDto from a workflow response. Headers come from
 * the output field names, and rows pair each field name with the value at the same position.
 * Groups bucket the existing rows on one column. CreateGroups reads and then clears result.Rows,
 * so it must run after CreateRows. MapQuerySettings and the small Map methods translate paging,
 * sort, search and group settings into the shared query types through fixed enum tables.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Server.Communication.DataOverWorkflow;
using Elberix.Flow.Client.Portal2.Server.Communication.QuerySettings;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.Execution
{
    public class SharedDataSourceMapper : ISharedDataSourceMapper
    {
        /// <summary>
        /// Returns without change when there is no group code or no rows. Otherwise the rows move
        /// into groups, and Rows ends up empty.
        /// </summary>
        public void CreateGroups(GroupPredicateDto groupPredicate, DataSourceExecutionResultDto result)
        {
            if (string.IsNullOrEmpty(groupPredicate?.Code) || result?.Rows == null)
            {
                return;
            }

            if (result is { Groups: null })
            {
                result.Groups = [];
            }

            // Double quotes are stripped for the row lookup, so a code written as "Region" in
            // quotes reads the column Region. GroupCode below keeps the code as given.
            string groupCode = groupPredicate?.Code.Replace("\"", "");
            Dictionary<string, List<RowDto>> groupDictionary = [];

            // Each row is keyed by the string form of its group column value, so the values 1 and
            // "1" fall into the same group.
            foreach (RowDto row in result.Rows)
            {
                if (groupDictionary.ContainsKey(row[groupCode].ToString()))
                {
                    groupDictionary[row[groupCode].ToString()].Add(row);
                }
                else
                {
                    List<RowDto> rows = [row];
                    groupDictionary.Add(row[groupCode].ToString(), rows);
                }
            }

            // Any earlier contents of Groups are replaced by one GroupDto per distinct value, each
            // holding its rows.
            result.Groups = [.. groupDictionary.Select(group => new GroupDto { GroupCode = groupPredicate?.Code, GroupValue = group.Key, Rows = group.Value })];
            result.Rows.Clear();
        }

        /// <summary>
        /// Appends one header per output field name, using the name as both the code and the
        /// description. Existing headers are kept, and the new ones follow them.
        /// </summary>
        public void CreateHeaders(SharedDataSourceWorkflowResponse workflowExecutionResult, DataSourceExecutionResultDto result)
        {
            if (result == null
                || workflowExecutionResult?.Output?.FieldNames == null)
            {
                return;
            }

            if (result.Headers == null)
            {
                result.Headers = [];
            }

            foreach (string? column in workflowExecutionResult.Output.FieldNames)
            {
                result.Headers.Add(new HeaderDto { ColumnCode = column, ColumnDescription = column });
            }
        }

        /// <summary>
        /// Each output row is a positional list matched against FieldNames. For names [Id, Name]
        /// and row [7, "A"], the new RowDto maps Id to 7 and Name to "A". Every row must hold at
        /// least as many values as there are field names, and extra values are ignored.
        /// </summary>
        public void CreateRows(SharedDataSourceWorkflowResponse workflowExecutionResult, DataSourceExecutionResultDto result)
        {
            if (result == null
                || (workflowExecutionResult?.Output?.Rows == null || workflowExecutionResult.Output?.FieldNames == null))
            {
                return;
            }

            // Existing rows are kept, and the new ones are appended after them.
            if (result.Rows == null)
            {
                result.Rows = [];
            }

            foreach (List<object?> row in workflowExecutionResult.Output.Rows)
            {
                RowDto newRow = new();
                for (int i = 0; i < workflowExecutionResult.Output.FieldNames.Count; i++)
                {
                    newRow.Add(
                        workflowExecutionResult.Output.FieldNames[i],
                        row[i]);
                }

                result.Rows.Add(newRow);
            }
        }

        /// <summary>
        /// Copies paging directly and maps sort, search and group. A null Search stays null, while
        /// a null inner Predicates list becomes an empty one. Inner predicates carry no Logic
        /// value.
        /// </summary>
        public SharedQuerySettings MapQuerySettings(PaginableDataSourceExecution workflowExecution)
            => new()
            {
                PageNumber = workflowExecution.PageNumber,
                PageSize = workflowExecution.PageSize,
                Sort = MapSort(workflowExecution.Sort),
                Search = workflowExecution.Search == null
                    ? null
                    : [.. workflowExecution.Search.Select(searchPredicate => new SharedQuerySearchPredicate
                        {
                            Editor = MapEditor(searchPredicate.Editor),
                            Key = searchPredicate.Key,
                            Logic = MapSearchLogic(searchPredicate.Logic),
                            Operator = MapOperator(searchPredicate.Operator),
                            Value = searchPredicate.Value,
                            Predicates = searchPredicate.Predicates == null
                                ? []
                                : [.. searchPredicate.Predicates.Select(predicate => new SharedQuerySearchPredicateInner
                                {
                                    Editor = MapEditor(predicate.Editor),
                                    Operator = MapOperator(predicate.Operator),
                                    Key = predicate.Key,
                                    Value = predicate.Value
                                })]
                        })],
                Group = MapGroup(workflowExecution.Group)
            };

        /// <summary>
        /// A null sort yields an empty list rather than null.
        /// </summary>
        public List<SharedQuerySortPredicate> MapSort(IEnumerable<SortPredicateDto> sort)
            => sort == null
                ? ([])
                : [.. sort.Select(sortItem => new SharedQuerySortPredicate { Code = sortItem.Code, OrderBy = MapSortOrder(sortItem.Order) })];

        /// <summary>
        /// The group setting is expressed as a sort predicate with the group's code and order, and
        /// a null group gives null.
        /// </summary>
        public SharedQuerySortPredicate? MapGroup(GroupPredicateDto group)
            => group == null
                ? null
                : new SharedQuerySortPredicate { Code = group.Code, OrderBy = MapSortOrder(group.Order) };

        /// <summary>
        /// Unlisted operator values fall back to EndsWith.
        /// </summary>
        public SharedQuerySearchOperator MapOperator(SearchOperator op)
            => op switch
            {
                SearchOperator.endswith => SharedQuerySearchOperator.EndsWith,
                SearchOperator.NotEndsWith => SharedQuerySearchOperator.NotEndsWith,
                SearchOperator.contains => SharedQuerySearchOperator.Contains,
                SearchOperator.doesnotcontain => SharedQuerySearchOperator.NotContains,
                SearchOperator.startswith => SharedQuerySearchOperator.StartsWith,
                SearchOperator.NotStartsWith => SharedQuerySearchOperator.NotStartsWith,
                SearchOperator.gte => SharedQuerySearchOperator.GreaterThanEqual,
                SearchOperator.lte => SharedQuerySearchOperator.LessThanEqual,
                SearchOperator.eq => SharedQuerySearchOperator.EqualTo,
                SearchOperator.neq => SharedQuerySearchOperator.NotEqualTo,
                SearchOperator.isnotnull => SharedQuerySearchOperator.NotNull,
                SearchOperator.NotNullOrEmpty => SharedQuerySearchOperator.NotNullOrEmpty,
                SearchOperator.InSelector => SharedQuerySearchOperator.InSelector,
                SearchOperator.NotInSelector => SharedQuerySearchOperator.NotInSelector,
                _ => SharedQuerySearchOperator.EndsWith,
            };

        /// <summary>
        /// Lov, List and ListView collapse to DropDown, Time to DateTimePicker; unknown types fall
        /// back to TextBox.
        /// </summary>
        public SharedQuerySearchEditorType MapEditor(EditorType type)
            => type switch
            {
                EditorType.Lov => SharedQuerySearchEditorType.DropDown,
                EditorType.List => SharedQuerySearchEditorType.DropDown,
                EditorType.ListView => SharedQuerySearchEditorType.DropDown,
                EditorType.Date => SharedQuerySearchEditorType.DatePicker,
                EditorType.DateTime => SharedQuerySearchEditorType.DateTimePicker,
                EditorType.Time => SharedQuerySearchEditorType.DateTimePicker,
                EditorType.Text => SharedQuerySearchEditorType.TextBox,
                _ => SharedQuerySearchEditorType.TextBox,
            };

        /// <summary>
        /// Anything other than asc or desc maps to None.
        /// </summary>
        public SharedQuerySortOrder MapSortOrder(SortOrder sortOrder)
            => sortOrder switch
            {
                SortOrder.asc => SharedQuerySortOrder.Ascending,
                SortOrder.desc => SharedQuerySortOrder.Descending,
                _ => SharedQuerySortOrder.None,
            };

        /// <summary>
        /// Values other than AND and OR default to And.
        /// </summary>
        public SharedQuerySearchLogic MapSearchLogic(SearchLogic searchLogic)
            => searchLogic switch
            {
                SearchLogic.AND => SharedQuerySearchLogic.And,
                SearchLogic.OR => SharedQuerySearchLogic.Or,
                _ => SharedQuerySearchLogic.And,
            };
    }
}

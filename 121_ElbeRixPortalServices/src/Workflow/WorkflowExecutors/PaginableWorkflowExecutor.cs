/*
 * Runs a data source workflow for one page of results. The request's paging, search, sort and
 * group settings are translated into the shared query model, and an optional single-row input
 * table is built from the row filter. The workflow data call then returns an output table. Headers
 * are taken from the output's field names, rows are built against them, and when a group code is
 * set the rows are folded into groups. The mapping helpers and fields are protected and Execute
 * and ShouldExecute are virtual, so derived executors can reuse or replace each step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.DataOverWorkflow;
using ElbeRix.Flow.Communication.DC.Engine;
using ElbeRix.Flow.Communication.DC.QuerySettings;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.DataSource;
using ElbeRix.Portal.Services.Query.ModelBuilders;
using ElbeRix.Portal.Services.Query.QueryExecutors;

namespace ElbeRix.Portal.Services.Workflow.WorkflowExecutors
{
    public class PaginableWorkflowExecutor : IWorkflowExecutor<PaginableDataSourceExecutionResultDto, PaginableDataSourceExecutionDto>
    {
        protected readonly ISearchPredicateMapper searchPredicateMapper;
        protected readonly IDataSourceService dataSourceService;

        public PaginableWorkflowExecutor(IDataSourceService dataSourceService, ISearchPredicateMapper searchPredicateMapper)
        {
            this.searchPredicateMapper = searchPredicateMapper ?? throw new ArgumentNullException(nameof(searchPredicateMapper));
            this.dataSourceService = dataSourceService ?? throw new ArgumentNullException(nameof(dataSourceService));
        }

        /// <summary>
        /// Maps nested search predicates lazily: nothing is mapped until the caller enumerates the
        /// result, which PrepareSharedQuerySettings does with ToList.
        /// </summary>
        protected IEnumerable<SharedQuerySearchPredicateInner> GetSharedQueryPredicates(List<SearchPredicateDto> predicates)
        {
            foreach (var predicate in predicates)
            {
                yield return new SharedQuerySearchPredicateInner()
                {
                    Editor = searchPredicateMapper.MapEditor(predicate.Editor),
                    Operator = searchPredicateMapper.MapOperator(predicate.Operator),
                    Key = predicate.Key,
                    Value = predicate.Value,
                };
            }
        }

        protected IEnumerable<SharedQuerySortPredicate> GetSort(List<SortPredicateDto> sort)
        {
            foreach (var predicate in sort)
            {
                yield return new SharedQuerySortPredicate()
                {
                    Code = predicate.Code,
                    OrderBy = searchPredicateMapper.MapSortOrder(predicate.Order)
                };
            }
        }

        /// <summary>
        /// A missing group yields null, so the query settings carry no grouping.
        /// </summary>
        protected SharedQuerySortPredicate GetGroup(GroupPredicateDto group)
        {
            if (group != null)
            {
                return new SharedQuerySortPredicate()
                {
                    Code = group.Code,
                    OrderBy = searchPredicateMapper.MapSortOrder(group.Order)
                };
            }
            return null;
        }

        protected SharedQuerySettings PrepareSharedQuerySettings(PaginableDataSourceExecutionDto workflowExecutionDto)
        {
            // When Search is null, the null-conditional leaves search null rather than an empty
            // list. Each top-level predicate's nested predicates are mapped and materialised here.
            List<SharedQuerySearchPredicate> search = workflowExecutionDto.Search?.Select(searchPredicate => new SharedQuerySearchPredicate()
            {
                Editor = searchPredicateMapper.MapEditor(searchPredicate.Editor),
                Key = searchPredicate.Key,
                Logic = searchPredicateMapper.MapSearchLogic(searchPredicate.Logic),
                Operator = searchPredicateMapper.MapOperator(searchPredicate.Operator),
                Value = searchPredicate.Value,
                Predicates = GetSharedQueryPredicates(searchPredicate.Predicates).ToList()

            }).ToList();
            // GetSort is deferred, so the sort predicates are only mapped when ToList runs while
            // the settings object is built below.
            var sort = GetSort(workflowExecutionDto.Sort);
            var group = GetGroup(workflowExecutionDto.Group);

            return new SharedQuerySettings()
            {
                PageNumber = workflowExecutionDto.PageNumber,
                PageSize = workflowExecutionDto.PageSize,
                Sort = sort.ToList(),
                Search = search,
                Group = group
            };
        }

        public virtual PaginableDataSourceExecutionResultDto Execute(PaginableDataSourceExecutionDto workflowExecutionDto)
        {
            var result = new PaginableDataSourceExecutionResultDto();
            SharedTable table = new SharedTable();
            var sharedQuerySettings = PrepareSharedQuerySettings(workflowExecutionDto);
            // The row filter becomes a one-row input table. Field names come from its keys and the
            // row values from its entries, both read from the same collection so they line up:
            // {Id:5, Type:"A"} gives FieldNames [Id, Type] and the single row [5, "A"]. Without a
            // filter the table is left as constructed.
            if (workflowExecutionDto.RowFilter != null)
            {
                var tableData = new List<List<object>>();
                var rowDictionary = new List<object>();
                rowDictionary.AddRange(workflowExecutionDto.RowFilter.Select(item => item.Value));
                tableData.Add(rowDictionary);
                table.FieldNames = workflowExecutionDto.RowFilter.Keys.ToList();
                table.Rows = tableData;
            }
            var sharedDataSourceWorkflowRequest = new SharedDataSourceWorkflowRequest()
            {
                WorkflowIdentifier = workflowExecutionDto.WorkflowId,
                QuerySettings = sharedQuerySettings,
                RefreshWorkflowCache = workflowExecutionDto.RefreshWorkflowCache,
                UseIndividualCache = workflowExecutionDto.UseIndividualCache,
                Input = table,
                LanguageCode = workflowExecutionDto.Session.CurrentFlowSession.LanguageCode,
                OutputVariableName = workflowExecutionDto.OutputVariable,
                ExternalCredentials = workflowExecutionDto.Session.CurrentFlowSession.ExternalCredentials.ToList(),
                AccessToken = workflowExecutionDto.Session.CurrentFlowSession.OpenIdAuthenticationInfo?.AccessToken
            };

            var sharedDataSourceWorkflowResponse = dataSourceService.GetWorkflowData(
                workflowExecutionDto.Session.CurrentFlowSession.SittingKey,
                sharedDataSourceWorkflowRequest);

            // Headers are filled first because RowBuilder takes them as an input for building the
            // rows.
            foreach (var field in sharedDataSourceWorkflowResponse.Output.FieldNames)
            {
                result.Headers.Add(new HeaderDto { ColumnCode = field, ColumnDescription = field });
            }

            result.Rows = RowBuilder.Build(result.Headers, sharedDataSourceWorkflowResponse.Output, workflowExecutionDto.StartIndex, true);
            // Grouping reads the rows already built, so it must follow RowBuilder. Afterwards Rows
            // is emptied, so a grouped result comes back with an empty Rows list.
            if (!string.IsNullOrEmpty(workflowExecutionDto.Group?.Code))
            {
                result.Groups = GroupBuilder.Build(workflowExecutionDto.Group.Code, result.Headers, result.Rows);

                result.Rows.Clear();
            }

            // Total is taken from the response's TotalCount, not from the number of rows built
            // here.
            result.Total = sharedDataSourceWorkflowResponse.TotalCount;

            return result;
        }

        /// <summary>
        /// Returns true when the check is bypassed, when a non-empty row filter is present, or when
        /// the query does not match QueryExecutor.ShouldExecuteRegex. A null or empty filter
        /// together with a matching query returns false.
        /// </summary>
        public virtual bool ShouldExecute(PaginableDataSourceExecutionDto workflowExecutionDto)
        {
            if (workflowExecutionDto.IgnoreExecutionCheck)
            {
                return true;
            }
            return (workflowExecutionDto.RowFilter != null && workflowExecutionDto.RowFilter.Count != 0) || !QueryExecutor.ShouldExecuteRegex.IsMatch(workflowExecutionDto.Query);
        }
    }
}

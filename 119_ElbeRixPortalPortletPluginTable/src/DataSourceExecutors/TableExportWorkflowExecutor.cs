/*
 * Fetches table-export data by running a workflow through the data source service and reshaping
 * its output table into headers and rows. Execute turns the optional row filter into a one-row
 * input table. It packs that table into a request with the base class's query settings and the
 * flow session's language, credentials and access token, and sends the request under the session's
 * sitting key. Each output field name becomes both the code and the description of a header. The
 * total count is copied from the response.
 */
using ElbeRix.Flow.Communication.DC.DataOverWorkflow;
using ElbeRix.Flow.Communication.DC.Engine;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.DataSource;
using ElbeRix.Portal.Services.Workflow.WorkflowExecutors;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.PortletPlugin.Table.DataSourceExecutors
{
    public class TableExportWorkflowExecutor : PaginableWorkflowExecutor
    {
        public TableExportWorkflowExecutor(IDataSourceService dataSourceService, ISearchPredicateMapper searchPredicateMapper) : base(dataSourceService, searchPredicateMapper)
        {
        }

        public override PaginableDataSourceExecutionResultDto Execute(PaginableDataSourceExecutionDto workflowExecutionDto)
        {
            var result = new PaginableDataSourceExecutionResultDto();

            var sharedTable = new SharedTable();

            var queryOptions = PrepareSharedQuerySettings(workflowExecutionDto);

            // When RowFilter is null, the input table is sent as newly constructed, with no field
            // names or rows set here.
            if (workflowExecutionDto.RowFilter != null)
            {
                var rows = new List<List<object>>();
                var row = new List<object>();
                // Values and keys are both read from the same RowFilter, so names and values match
                // by position: a filter {Id: 5, Name: "x"} yields FieldNames [Id, Name] and Rows
                // [[5, "x"]]. An empty filter yields one empty row.
                row.AddRange(workflowExecutionDto.RowFilter.Select(item => item.Value));
                rows.Add(row);

                sharedTable.FieldNames = workflowExecutionDto.RowFilter.Keys.ToList();
                sharedTable.Rows = rows;
            }
            var request = new SharedDataSourceWorkflowRequest()
            {
                WorkflowIdentifier = workflowExecutionDto.WorkflowId,
                QuerySettings = queryOptions,
                RefreshWorkflowCache = workflowExecutionDto.RefreshWorkflowCache,
                Input = sharedTable,
                LanguageCode = workflowExecutionDto.Session.CurrentFlowSession.LanguageCode,
                OutputVariableName = workflowExecutionDto.OutputVariable,
                ExternalCredentials = workflowExecutionDto.Session.CurrentFlowSession.ExternalCredentials.ToList(),
                AccessToken = workflowExecutionDto.Session.CurrentFlowSession.OpenIdAuthenticationInfo?.AccessToken,
                UseIndividualCache = workflowExecutionDto.UseIndividualCache
            };

            var response = dataSourceService.GetWorkflowData(workflowExecutionDto.Session.CurrentFlowSession.SittingKey, request);


            foreach (var fieldName in response.Output.FieldNames)
            {
                result.Headers.Add(new HeaderDto()
                {
                    ColumnCode = fieldName,
                    ColumnDescription = fieldName
                });
            }

            result.Rows = ElbeRix.Portal.Services.Query.ModelBuilders.RowBuilder.Build(result.Headers, response.Output, 0, true);
            // The total comes from the workflow response, so it can exceed the number of rows
            // returned in this page.
            result.Total = response.TotalCount;
            return result;
        }
    }
}

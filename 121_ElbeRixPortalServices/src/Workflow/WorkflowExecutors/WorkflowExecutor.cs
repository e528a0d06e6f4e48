/*
 * Runs a workflow as a data source and shapes its output like a query result. Execute packs the
 * row filter into a one-row input table and sends it, with the session's language, credentials and
 * access token, through the data source service. It then turns the output field names into headers
 * and the output rows into row DTOs, groups them when asked, and copies the total count.
 * ShouldExecute decides beforehand whether a request runs at all.
 */
using System;
using ElbeRix.Portal.DTO.DataSource;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.Services.DataSource;
using ElbeRix.Portal.Services.Query.ModelBuilders;
using ElbeRix.Portal.Services.Query.QueryExecutors;
using ElbeRix.Flow.Communication.DC.DataOverWorkflow;
using ElbeRix.Flow.Communication.DC.Engine;

namespace ElbeRix.Portal.Services.Workflow.WorkflowExecutors
{
    public class WorkflowExecutor : IWorkflowExecutor<DataSourceExecutionResultDto, DataSourceExecutionDto>
    {
        private readonly IDataSourceService dataSourceService;        
       
        public WorkflowExecutor(IDataSourceService dataSourceService)
        {
            this.dataSourceService = dataSourceService ?? throw new ArgumentNullException("dataSourceService");
        }

        public DataSourceExecutionResultDto Execute(DataSourceExecutionDto workflowExecutionDto)
        {
            var model = new PaginableDataSourceExecutionResultDto();
            var flowInput = new SharedTable();

            // Filter keys become the input's field names and filter values its single row, read in
            // the same order; for example, {Id: 5, Name: "a"} gives fields [Id, Name] and row [5,
            // "a"]. With no filter, the input table is sent as created.
            if (workflowExecutionDto.RowFilter != null)
            {
                var rows = new List<List<object>>();

                var list = new List<object>(workflowExecutionDto.RowFilter.Count);
                list.AddRange(workflowExecutionDto.RowFilter.Select(item => item.Value));

                rows.Add(list);
                flowInput.FieldNames = workflowExecutionDto.RowFilter.Keys.ToList();
                flowInput.Rows = rows;
            }

            // AccessToken is null when the session has no OpenID information.
            var request = new SharedDataSourceWorkflowRequest
            {
                WorkflowIdentifier = workflowExecutionDto.WorkflowId,
                Input = flowInput,
                LanguageCode = workflowExecutionDto.Session.CurrentFlowSession.LanguageCode,
                OutputVariableName = workflowExecutionDto.OutputVariable,
                ExternalCredentials = workflowExecutionDto.Session.CurrentFlowSession.ExternalCredentials.ToList(),
                RefreshWorkflowCache = workflowExecutionDto.RefreshWorkflowCache,
                AccessToken = workflowExecutionDto.Session.CurrentFlowSession.OpenIdAuthenticationInfo?.AccessToken
            };

            var response = dataSourceService.GetWorkflowData(workflowExecutionDto.Session.CurrentFlowSession.SittingKey, request);

            foreach (var fieldName in response.Output.FieldNames)
            {
                // Each output field name serves as both the header's code and its description.
                model.Headers.Add(new HeaderDto
                {
                    ColumnCode = fieldName,
                    ColumnDescription = fieldName
                });
            }

            model.Rows = RowBuilder.Build(model.Headers, response.Output, 0, true);

            // With a group code, rows are moved into groups and the flat row list is emptied, so
            // rows come back only inside groups.
            if (workflowExecutionDto.Group != null && !string.IsNullOrEmpty(workflowExecutionDto.Group.Code))
            {
                model.Groups = GroupBuilder.Build(workflowExecutionDto.Group.Code, model.Headers, model.Rows);
                model.Rows.Clear();
            }

            model.Total = response.TotalCount;

            return model;
        }

        public bool ShouldExecute(DataSourceExecutionDto workflowExecutionDto)
        {
            if (workflowExecutionDto.IgnoreExecutionCheck)
                return true;

            // A non-empty row filter forces execution. Otherwise the request runs only when Query
            // does not match QueryExecutor's shared pattern, and IgnoreExecutionCheck above
            // bypasses both checks.
            var shouldExecuteByRowFilter = workflowExecutionDto.RowFilter != null && workflowExecutionDto.RowFilter.Count > 0;

            return shouldExecuteByRowFilter || !QueryExecutor.ShouldExecuteRegex.IsMatch(workflowExecutionDto.Query);
        }
    }
}

/*
 * Turns the field names of a workflow's output variable into column headers, narrowed by a search
 * term when one is given, with no paging or data rows. The names come from the data source service
 * for the session's sitting key, the workflow id and the output variable, and ShouldExecute
 * accepts every request.
 */
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Misc.Extensions;
using ElbeRix.Portal.Services.DataSource;
using System;
using System.Linq;

namespace ElbeRix.Portal.Services.Workflow.WorkflowExecutors
{
    public class HeaderWorkflowExecutor : IWorkflowExecutor<DataSourceExecutionResultDto, DataSourceExecutionDto>
    {
        private readonly IDataSourceService dataSourceService;

        public HeaderWorkflowExecutor(IDataSourceService dataSourceService)
        {
            this.dataSourceService = dataSourceService ?? throw new ArgumentNullException(nameof(dataSourceService));
        }

        public DataSourceExecutionResultDto Execute(DataSourceExecutionDto workflowExecutionDto)
        {
            var dataFieldNames = dataSourceService.GetWorkflowDataFieldNames(
                workflowExecutionDto.Session.CurrentFlowSession.SittingKey,
                workflowExecutionDto.WorkflowId,
                workflowExecutionDto.OutputVariable);
            var result = new DataSourceExecutionResultDto();
            // Each kept name becomes both the column code and the description. When IsNullOrEmpty
            // does not report Search as empty, the name is matched case-insensitively as a
            // substring against the first search predicate's value only: with search "name",
            // "CustomerName" is kept and "Id" is dropped.
            foreach (var dataFieldName in dataFieldNames)
            {
                if (workflowExecutionDto.Search.IsNullOrEmpty())
                {
                    result.Headers.Add(new HeaderDto { ColumnCode = dataFieldName, ColumnDescription = dataFieldName });
                }
                else if (dataFieldName.ToLower().Contains(workflowExecutionDto.Search[0].Value.ToLower()))
                {
                    result.Headers.Add(new HeaderDto { ColumnCode = dataFieldName, ColumnDescription = dataFieldName });
                }
            }
            return result;
        }

        public bool ShouldExecute(DataSourceExecutionDto workflowExecutionDto)
        {
            return true;
        }
    }
}

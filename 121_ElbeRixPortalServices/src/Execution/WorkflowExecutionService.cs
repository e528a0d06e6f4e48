/*
 * Passes data-source execution requests straight to a workflow executor and returns its result
 * without changing the request.
 */
using System;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.Workflow.WorkflowExecutors;

namespace ElbeRix.Portal.Services.Execution
{
	public class WorkflowExecutionService : IWorkflowExecutionService
	{
        public IWorkflowExecutor<DataSourceExecutionResultDto, DataSourceExecutionDto> WorkflowExecutor { get; set; }

		/// <summary>
		/// The constructor needs the concrete WorkflowExecutor, while the property takes any
		/// implementation of the interface and can be reassigned later.
		/// </summary>
		public WorkflowExecutionService(WorkflowExecutor workflowExecutor)
		{
			WorkflowExecutor = workflowExecutor ?? throw new ArgumentNullException(nameof(workflowExecutor));
		}

		public DataSourceExecutionResultDto Execute(DataSourceExecutionDto dataSourceExecutionDto)
		{
			return WorkflowExecutor.Execute(dataSourceExecutionDto);
		}
	}
}

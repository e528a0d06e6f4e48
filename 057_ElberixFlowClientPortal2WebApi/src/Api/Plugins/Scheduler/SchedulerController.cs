/*
 * Serves the scheduler portlet through two POST endpoints, one for tasks and one for resources.
 * Each builds a DataSourceExecution from the command, wraps it with a scheduler-specific factory
 * and runs it through the execution service under the base controller's SessionContext. The tasks
 * endpoint runs an assignments query and a tasks query concurrently. It then joins assignment rows
 * to task rows by task id to fill each task's resource ids, and drops tasks without usable start
 * and end dates. The resources endpoint runs one query and maps its rows to resource DTOs.
 */
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Dto.Plugins.Scheduler;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Services;
using Elberix.Flow.Client.Portal2.Services.Execution;
using Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Portlets.Scheduler;
using Elberix.Flow.Client.Portal2.Services.Plugins.Scheduler;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Plugins.Scheduler
{

    /// <summary>
    /// API controller for the Scheduler plugin.
    /// </summary>
    [Route("api/plugins/scheduler")]
    public class SchedulerController : BaseController
    {
        /// <summary>
        /// Runs every query in this controller; both endpoints await its ExecutePaginableAsync
        /// result.
        /// </summary>
        private readonly IExecutionService paginableExecutionService;
        private readonly ISchedulerService schedulerService;
        private readonly ISchedulerResourcesDataSourceFactory schedulerResourcesDataSourceFactory;
        private readonly ISchedulerAssignmentsDataSourceFactory schedulerAssignmentsDataSourceFactory;
        private readonly ISchedulerTasksDataSourceFactory schedulerTasksDataSourceFactory;
        private readonly IPredicateMappingService predicateMappingService;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SchedulerController(
            IExecutionService paginableExecutionService,
            ISchedulerService schedulerService,
            ISchedulerResourcesDataSourceFactory schedulerResourcesDataSourceFactory,
            ISchedulerAssignmentsDataSourceFactory schedulerAssignmentsDataSourceFactory,
            ISchedulerTasksDataSourceFactory schedulerTasksDataSourceFactory,
            IHeaders headers,
            IHeadersReader headersReader,
            IPredicateMappingService predicateMappingService) : base(headers, headersReader)
        {
            // Each injected dependency except the two header services, which go straight to the
            // base constructor, is null-checked here, so a missing registration fails at
            // construction instead of at the first request.
            this.schedulerService = schedulerService ?? throw new ArgumentNullException(nameof(schedulerService));
            this.schedulerResourcesDataSourceFactory = schedulerResourcesDataSourceFactory ?? throw new ArgumentNullException(nameof(schedulerResourcesDataSourceFactory));
            this.schedulerAssignmentsDataSourceFactory = schedulerAssignmentsDataSourceFactory ?? throw new ArgumentNullException(nameof(schedulerAssignmentsDataSourceFactory));
            this.schedulerTasksDataSourceFactory = schedulerTasksDataSourceFactory ?? throw new ArgumentNullException(nameof(schedulerTasksDataSourceFactory));
            this.paginableExecutionService = paginableExecutionService ?? throw new ArgumentNullException(nameof(paginableExecutionService));
            this.predicateMappingService = predicateMappingService ?? throw new ArgumentNullException(nameof(predicateMappingService));
        }

        /// <summary>
        /// Get the tasks for the plugin portlet.
        /// </summary>
        /// <param name="schedulerTasksCommand">Command that specifies the datasources used to fetch the tasks, the start and end dates to consider and a search predicate.</param>
        /// <returns>List of tasks that match the criteria.</returns>
        [HttpPost("tasks")]
        public async Task<List<SchedulerTaskDto>> Post([FromBody] SchedulerTasksCommand schedulerTasksCommand)
        {
            // Built from the task start/end column names and the requested date range; it may be
            // null, in which case the tasks query is sent with only the caller's Search
            // predicates.
            var searchPredicate = schedulerService.PrepareTasksPreSearch(schedulerTasksCommand.TasksDataSource.TaskStartColumnName, schedulerTasksCommand.TasksDataSource.TaskEndColumnName, schedulerTasksCommand.StartDate, schedulerTasksCommand.EndDate);

            // The assignments query gets empty group, search and sort predicates, so it returns
            // every assignment row the data source yields, limited only by RowFilter. It shares
            // RefreshWorkflowCache, RowFilter and GlobalVariables with the tasks query.
            var assignmentsDataSourceExecution = DataSourceExecution.CreateInstance(
                schedulerTasksCommand.AssignmentsDataSourceType,
                schedulerTasksCommand.AssignmentsConnectorName,
                schedulerTasksCommand.AssignmentsQuery,
                schedulerTasksCommand.AssignmentsWorkflowId,
                schedulerTasksCommand.AssignmentsOutputVariable,
                false,
                true,
                schedulerTasksCommand.RefreshWorkflowCache,
                false,
                schedulerTasksCommand.AssignmentsUseGlobalVariables,
                new GroupPredicateDto(),
                new List<SearchPredicateDto>(),
                new List<SortPredicateDto>(),
                schedulerTasksCommand.RowFilter,
                schedulerTasksCommand.GlobalVariables);

            // The tasks query uses the same fixed arguments to ToPaginableDataSourceExecution; the
            // resources endpoint uses 1000 instead of 10000 in the second position.
            var assignmentsPaginableExecution = schedulerAssignmentsDataSourceFactory.Create(
                SessionContext,
                assignmentsDataSourceExecution,
                schedulerTasksCommand.PortletId).ToPaginableDataSourceExecution(0, 10000, 0, false);

            // Started without awaiting, so the assignments query is already running while the
            // tasks query is prepared; fetchTasks collects both for a single wait.
            var assignmentsResultDtoTask = paginableExecutionService.ExecutePaginableAsync(SessionContext, assignmentsPaginableExecution);
            var fetchTasks = new List<Task<PaginableDataSourceExecutionResultDto>>()
            {
                assignmentsResultDtoTask
            };

            // Ensure valid search predicates before searching
            predicateMappingService.EnsureValidTypeAndFormat(schedulerTasksCommand.Search);
            // Validation above runs on the command's own Search list, and when that list is
            // non-null the insert below modifies that same list instead of a copy.
            var tasksSearch = schedulerTasksCommand.Search ?? new List<SearchPredicateDto>();
            if (searchPredicate != null)
            {
                // The date-range predicate goes first in the list; with a null Search list a new
                // list is used, so the tasks query always runs with the range filter.
                tasksSearch.Insert(0, searchPredicate);
            }

            // Mirrors the assignments execution but reads the task data-source fields and carries
            // tasksSearch, which holds the date-range predicate followed by the caller's
            // predicates.
            var tasksDataSourceExecution = DataSourceExecution.CreateInstance(
                    schedulerTasksCommand.DataSourceType,
                    schedulerTasksCommand.ConnectorName,
                    schedulerTasksCommand.Query,
                    schedulerTasksCommand.WorkflowId,
                    schedulerTasksCommand.OutputVariable,
                    false,
                    true,
                    schedulerTasksCommand.RefreshWorkflowCache,
                    false,
                    schedulerTasksCommand.UseGlobalVariables,
                    new GroupPredicateDto(),
                    tasksSearch,
                    new List<SortPredicateDto>(),
                    schedulerTasksCommand.RowFilter,
                    schedulerTasksCommand.GlobalVariables);

            var tasksPaginableExecution = schedulerTasksDataSourceFactory.Create(
                SessionContext,
                tasksDataSourceExecution,
                schedulerTasksCommand.PortletId).ToPaginableDataSourceExecution(0, 10000, 0, false);

            var tasksResultDtoTask = paginableExecutionService.ExecutePaginableAsync(SessionContext, tasksPaginableExecution);
            fetchTasks.Add(tasksResultDtoTask);

            // Waits for both queries; if either faults, the exception propagates and no tasks are
            // returned. After this point the .Result reads below do not block.
            await Task.WhenAll(fetchTasks);
            var schedulerTaskDtos = new List<SchedulerTaskDto>();
            // Assignment DTOs are built once and then scanned for every task, which costs tasks ×
            // assignments comparisons. Each row is mapped with the assignment, resource and task
            // id column names from the command.
            var assignmentDtos = assignmentsResultDtoTask.Result.Rows.Select(row => schedulerService.CreateAssignmentDto(schedulerTasksCommand.AssignmentsDataSource.AssignmentIdColumnName, schedulerTasksCommand.AssignmentsDataSource.ResourceIdColumnName, schedulerTasksCommand.AssignmentsDataSource.TaskIdColumnName, row)).ToList();

            foreach (var row in tasksResultDtoTask.Result.Rows)
            {
                // Maps one task row using the column configuration in TasksDataSource, including
                // the Id used for the join below. For assignments (A1, R1, T1), (A2, R2, T1) and
                // (A3, R1, T2), task T1 gets ResourceIds [R1, R2] and task T2 gets [R1]. A task
                // with no assignment gets an empty list.
                var taskResult = schedulerService.CreateTasksDto(schedulerTasksCommand.TasksDataSource, row);

                // All resources that has an assignment to this task
                taskResult.ResourceIds = assignmentDtos.Where(x => x.TaskId == taskResult.Id).Select(a => a.ResourceId).ToList();
                // A task is kept only when Start and End both have values and neither equals
                // DateTime.MinValue. A row with a null End, or with Start mapped to MinValue, is
                // skipped.
                if (taskResult.Start.HasValue)
                {
                    if (taskResult.End.HasValue)
                    {
                        if (taskResult.Start.Value != DateTime.MinValue)
                        {
                            if (taskResult.End.Value != DateTime.MinValue)
                            {
                                schedulerTaskDtos.Add(taskResult);
                            }
                        }
                    }
                }
            }

            // Surviving tasks keep the row order of the tasks query; the list is empty when no row
            // passes the date checks.
            return schedulerTaskDtos;
        }

        /// <summary>
        /// Get the resources for the plugin portlet.
        /// </summary>
        /// <param name="schedulerResourcesCommand">Command that specifies the datasources used to fetch the resources and a search predicate.</param>
        [HttpPost("resources")]
        public async Task<List<SchedulerResourceDto>> Post([FromBody] SchedulerResourcesCommand schedulerResourcesCommand)
        {
            // Unlike the tasks endpoint, no date predicate is added: the validated Search list is
            // passed to the execution as is.
            predicateMappingService.EnsureValidTypeAndFormat(schedulerResourcesCommand?.Search);
            var dataSourceExecution = DataSourceExecution.CreateInstance(
                schedulerResourcesCommand.DataSourceType,
                schedulerResourcesCommand.ConnectorName,
                schedulerResourcesCommand.Query,
                schedulerResourcesCommand.WorkflowId,
                schedulerResourcesCommand.OutputVariable,
                false,
                true,
                schedulerResourcesCommand.RefreshWorkflowCache,
                false,
                schedulerResourcesCommand.UseGlobalVariables,
                new GroupPredicateDto(),
                schedulerResourcesCommand.Search,
                new List<SortPredicateDto>(),
                schedulerResourcesCommand.RowFilter,
                schedulerResourcesCommand.GlobalVariables);

            // Built the same way as the tasks query, but through the resources factory and with
            // 1000 in the second argument to ToPaginableDataSourceExecution.
            var resourcesExecutionDto = schedulerResourcesDataSourceFactory.Create(
                SessionContext,
                dataSourceExecution,
                schedulerResourcesCommand.PortletId).ToPaginableDataSourceExecution(0, 1000, 0, false);

            var resourcesResultDto = await paginableExecutionService.ExecutePaginableAsync(SessionContext, resourcesExecutionDto);

            // Each row becomes one resource DTO, using the id, title and group column names from
            // ResourcesDataSource; the list keeps the row order of the query result.
            return resourcesResultDto.Rows.Select(row => schedulerService.CreateResourceDto(schedulerResourcesCommand.ResourcesDataSource.ResourceIdColumnName, schedulerResourcesCommand.ResourcesDataSource.ResourceTitleColumnName, schedulerResourcesCommand.ResourcesDataSource.ResourceGroupColumnName, row)).ToList();
        }
    }
}

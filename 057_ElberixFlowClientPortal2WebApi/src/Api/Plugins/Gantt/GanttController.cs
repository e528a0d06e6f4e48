/*
 * Builds the data for a Gantt chart from up to four data-source queries run in parallel:
 * resources, dependencies, assignments and the tasks themselves. Each query starts as a
 * DataSourceExecution built from its own group of command fields. A query-specific factory adapts
 * it for the portlet, it is turned into a paginable execution of one 10000-row page, and it is
 * started without waiting. Resources, dependencies and assignments start only when their data
 * source is valid, while the task query always starts. Once every started query has finished, the
 * gantt service merges the results into the returned GanttData.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Dto.Plugins.Gantt;
using Elberix.Flow.Client.Portal2.Services;
using Elberix.Flow.Client.Portal2.Services.Execution;
using Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Portlets.Gantt;
using Elberix.Flow.Client.Portal2.Services.Plugins.Gantt;
using Elberix.Flow.Client.Portal2.Services.Plugins.Gantt.Model;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using IExecutionService = Elberix.Flow.Client.Portal2.Services.Execution.IExecutionService;
using Elberix.Flow.Client.Portal2.Dto.Datasources;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Plugins.Gantt
{
    [Route("api/plugins/gantt")]
    public class GanttController : BaseController
    {
        /// <summary>
        /// Starts a paginable data-source execution and hands back a task for its result, which
        /// lets the four queries be in flight at the same time.
        /// </summary>
        private readonly IExecutionService paginableExecutionService;
        /// <summary>
        /// Each of these four factories adapts a generic execution to one Gantt data set for the
        /// given portlet id.
        /// </summary>
        private readonly IGanttTasksDataSourceFactory ganttTasksDataSourceFactory;
        private readonly IGanttDependencesDataSourceFactory ganttDependenciesDataSourceFactory;
        private readonly IGanttAssignmentsDataSourceFactory ganttAssignmentsDataSourceFactory;
        private readonly IGanttResourcesDataSourceFactory ganttResourcesDataSourceFactory;
        /// <summary>
        /// Used twice: it adjusts the command before the task query is built, and it assembles the
        /// final chart from the query results.
        /// </summary>
        private readonly IGanttService ganttService;
        /// <summary>
        /// Normalises the command's search predicates before they are copied into the dependency,
        /// assignment and task executions.
        /// </summary>
        private readonly IPredicateMappingService predicateMappingService;

        public GanttController(
            IExecutionService paginableExecutionService,
            IGanttService ganttService,
            IGanttTasksDataSourceFactory ganttTasksDataSourceFactory,
            IGanttDependencesDataSourceFactory ganttDependenciesDataSourceFactory,
            IGanttAssignmentsDataSourceFactory ganttAssignmentsDataSourceFactory,
            IGanttResourcesDataSourceFactory ganttResourcesDataSourceFactory,
            IHeaders headers,
            IHeadersReader headersReader,
            IPredicateMappingService predicateMappingService
        ) : base(headers, headersReader)
        {
            this.ganttService = ganttService ?? throw new ArgumentNullException(nameof(ganttService));
            this.ganttTasksDataSourceFactory = ganttTasksDataSourceFactory ?? throw new ArgumentNullException(nameof(ganttTasksDataSourceFactory));
            this.ganttDependenciesDataSourceFactory = ganttDependenciesDataSourceFactory ?? throw new ArgumentNullException(nameof(ganttDependenciesDataSourceFactory));
            this.ganttAssignmentsDataSourceFactory = ganttAssignmentsDataSourceFactory ?? throw new ArgumentNullException(nameof(ganttAssignmentsDataSourceFactory));
            this.ganttResourcesDataSourceFactory = ganttResourcesDataSourceFactory ?? throw new ArgumentNullException(nameof(ganttResourcesDataSourceFactory));
            this.paginableExecutionService = paginableExecutionService ?? throw new ArgumentNullException(nameof(paginableExecutionService));
            this.predicateMappingService = predicateMappingService ?? throw new ArgumentNullException(nameof(predicateMappingService));
        }

        [HttpPost]
        public async Task<GanttData> Post([FromBody] GanttCommand command)
        {
            // Holds only the queries that were actually started, so Task.WhenAll waits on exactly
            // those and a skipped data set never delays the response.
            var tasks = new List<Task<PaginableDataSourceExecutionResultDto>>();

            //resources
            Task<PaginableDataSourceExecutionResultDto> resources = null;

            // The resources query gets an empty search, sort and row filter, so the user's filters
            // never narrow the resource list. Only the connector, query, workflow, output variable
            // and global-variable settings come from the command.
            var resourcesDataSourceExecution = DataSourceExecution.CreateInstance(
                       dataSourceType: command.ResourcesDataSourceType,
                       connectorName: command.ResourcesConnectorName,
                       queryText: command.ResourcesQuery,
                       workflowId: command.ResourcesWorkflowId,
                       outputVariable: command.ResourcesOutputVariable,
                       ignoreExecutionCheck: false,
                       checkColumnsForFiltering: true,
                       refreshWorkflowCache: command.RefreshWorkflowCache,
                       useIndividualCache: false,
                       useGlobalVariables: command.ResourcesUseGlobalVariables,
                       group: new GroupPredicateDto(),
                       search: new List<SearchPredicateDto>(),
                       sort: new List<SortPredicateDto>(),
                       rowFilter: new Dictionary<string, object>(),
                       globalVariables: command.GlobalVariables,
                       skipGlobalVariablesValidationLogic: false);

            // The execution asks for one page of 10000 rows starting at index 0, page number 0.
            // The dependency, assignment and task queries use the same settings.
            var paginableResourcesDataSourceExecution = ganttResourcesDataSourceFactory.Create(SessionContext, resourcesDataSourceExecution, command.PortletId).ToPaginableDataSourceExecution(0, 10000, 0, true);

            // When the resources data source is not valid, the query is never started and
            // resources stays null. A null resources result is then passed to the gantt service.
            if (paginableResourcesDataSourceExecution.IsDataSourceValid)
            {
                resources = paginableExecutionService.ExecutePaginableAsync(SessionContext, paginableResourcesDataSourceExecution);
                tasks.Add(resources);
            }

            // Search is normalised after the resources execution, which ignores it, and before the
            // three executions that reuse command.Search.
            predicateMappingService.EnsureValidTypeAndFormat(command.Search);

            //dependencies
            Task<PaginableDataSourceExecutionResultDto> dependencies = null;

            // Dependencies share command.Search and command.RowFilter with the assignment and task
            // queries, so one user filter applies to all three.
            var dependenciesDataSourceExecution = DataSourceExecution.CreateInstance(
                                                                                     dataSourceType: command.DependenciesDataSourceType,
                                                                                     connectorName: command.DependenciesConnectorName,
                                                                                     queryText: command.DependenciesQuery,
                                                                                     workflowId: command.DependenciesWorkflowId,
                                                                                     outputVariable: command.DependenciesOutputVariable,
                                                                                     ignoreExecutionCheck: false,
                                                                                     checkColumnsForFiltering: true,
                                                                                     refreshWorkflowCache: command.RefreshWorkflowCache,
                                                                                     useIndividualCache: false,
                                                                                     useGlobalVariables: command.DependenciesUseGlobalVariables,
                                                                                     group: new GroupPredicateDto(),
                                                                                     search: command.Search,
                                                                                     sort: new List<SortPredicateDto>(),
                                                                                     rowFilter: command.RowFilter,
                                                                                     globalVariables: command.GlobalVariables,
                                                                                     skipGlobalVariablesValidationLogic: false);

            var paginableDependenciesDataSourceExecution = ganttDependenciesDataSourceFactory.Create(SessionContext, dependenciesDataSourceExecution, command.PortletId).ToPaginableDataSourceExecution(0, 10000, 0, true);

            // An invalid dependencies data source leaves dependencies null and adds no task.
            if (paginableDependenciesDataSourceExecution.IsDataSourceValid)
            {
                dependencies = paginableExecutionService.ExecutePaginableAsync(SessionContext, paginableDependenciesDataSourceExecution);
                tasks.Add(dependencies);
            }

            //assignments
            Task<PaginableDataSourceExecutionResultDto> assignments = null;

            // Same shape as the dependencies query, built from the Assignments-prefixed fields of
            // the command.
            var assignmentsDataSourceExecution = DataSourceExecution.CreateInstance(
                                                                                    dataSourceType: command.AssignmentsDataSourceType,
                                                                                    connectorName: command.AssignmentsConnectorName,
                                                                                    queryText: command.AssignmentsQuery,
                                                                                    workflowId: command.AssignmentsWorkflowId,
                                                                                    outputVariable: command.AssignmentsOutputVariable,
                                                                                    ignoreExecutionCheck: false,
                                                                                    checkColumnsForFiltering: true,
                                                                                    refreshWorkflowCache: command.RefreshWorkflowCache,
                                                                                    useIndividualCache: false,
                                                                                    useGlobalVariables: command.AssignmentsUseGlobalVariables,
                                                                                    group: new GroupPredicateDto(),
                                                                                    search: command.Search,
                                                                                    sort: new List<SortPredicateDto>(),
                                                                                    rowFilter: command.RowFilter,
                                                                                    globalVariables: command.GlobalVariables,
                                                                                    skipGlobalVariablesValidationLogic: false);

            var paginableAssignmentsDataSourceExecution = ganttAssignmentsDataSourceFactory.Create(SessionContext, assignmentsDataSourceExecution, command.PortletId).ToPaginableDataSourceExecution(0, 10000, 0, true);

            // An invalid assignments data source also leaves its result null.
            if (paginableAssignmentsDataSourceExecution.IsDataSourceValid)
            {
                assignments = paginableExecutionService.ExecutePaginableAsync(SessionContext, paginableAssignmentsDataSourceExecution);
                tasks.Add(assignments);
            }

            // Called after the resource, dependency and assignment executions have been created,
            // and before the task execution reads the command's search and other fields.
            ganttService.SetUpDateSearch(command);

            // The task query uses the command's unprefixed connector, query, workflow and variable
            // fields, together with the shared search and row filter.
            var ganttTasksDataSourceExecution = DataSourceExecution.CreateInstance(
                                                                                   dataSourceType: command.DataSourceType,
                                                                                   connectorName: command.ConnectorName,
                                                                                   queryText: command.Query,
                                                                                   workflowId: command.WorkflowId,
                                                                                   outputVariable: command.OutputVariable,
                                                                                   ignoreExecutionCheck: false,
                                                                                   checkColumnsForFiltering: true,
                                                                                   refreshWorkflowCache: command.RefreshWorkflowCache,
                                                                                   useIndividualCache: false,
                                                                                   useGlobalVariables: command.UseGlobalVariables,
                                                                                   group: new GroupPredicateDto(),
                                                                                   search: command.Search,
                                                                                   sort: new List<SortPredicateDto>(),
                                                                                   rowFilter: command.RowFilter,
                                                                                   globalVariables: command.GlobalVariables,
                                                                                   skipGlobalVariablesValidationLogic: false);

            var paginableGanttTasksDataSourceExecution = ganttTasksDataSourceFactory.Create(SessionContext, ganttTasksDataSourceExecution, command.PortletId).ToPaginableDataSourceExecution(0, 10000, 0, true);

            // Unlike the other three data sets, the task query has no validity check and is always
            // started.
            var ganttTasks = paginableExecutionService.ExecutePaginableAsync(SessionContext, paginableGanttTasksDataSourceExecution);
            tasks.Add(ganttTasks);
            // Awaiting all started queries together lets them overlap. If any of them fails, the
            // first exception is rethrown here.
            await Task.WhenAll(tasks);

            // Each task is complete after WhenAll, so reading .Result does not block. The
            // null-conditional reads pass null for any data set that was skipped. Example: with an
            // invalid assignments source, the service receives the tasks, dependencies and
            // resources results, null for assignments, and the command for its settings.
            return ganttService.Get(ganttTasks.Result, dependencies?.Result, assignments?.Result, resources?.Result, command);
        }
    }
}

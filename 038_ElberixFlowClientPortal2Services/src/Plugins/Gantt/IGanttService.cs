/*
 * Declares how Gantt data is assembled from four data source results: Get combines tasks,
 * dependencies, assignments and resources under a GanttCommand. Each kind also has its own Create
 * method that turns rows or a result into DTOs. It inherits the date-range pre-search shared with
 * the scheduler.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Dto.Plugins.Gantt;
using Elberix.Flow.Client.Portal2.Dto.Plugins.Common;
using Elberix.Flow.Client.Portal2.Dto.VisualPlanning;
using Elberix.Flow.Client.Portal2.Services.Plugins.Gantt.Model;
using Elberix.Flow.Client.Portal2.Services.Plugins.VisualPlanning;

namespace Elberix.Flow.Client.Portal2.Services.Plugins.Gantt
{
    public interface IGanttService : IDatePreSearchWithinRangeService
    {
        GanttData Get(
            DataSourceExecutionResultDto tasks,
            DataSourceExecutionResultDto dependencies,
            DataSourceExecutionResultDto assignments,
            DataSourceExecutionResultDto resources,
            GanttCommand command);

        /// <summary>
        /// Works on one row at a time, and the title's native type must be passed in.
        /// </summary>
        GanttTasksDto CreateTaskDto(GanttTasksDataSource taskDataSource, RowDto row, string titleNativeType);

        /// <summary>
        /// Resources come back keyed by string rather than as a list, unlike dependencies and
        /// assignments.
        /// </summary>
        Dictionary<string, ResourceDto> CreateResourceDtos(DataSourceExecutionResultDto resources, ResourcesDataSource resourcesDataSource);

        List<DependencyDto> CreateDependencyDtos(DataSourceExecutionResultDto dependencies, DependenciesDataSource dependenciesDataSource);

        List<AssignmentDto> CreateAssignmentDtos(DataSourceExecutionResultDto assignments, AssignmentsDataSource assignmentsDataSource);

        string MapType(string type);
        /// <summary>
        /// Takes the command and returns nothing, so any date search it sets up is kept on the
        /// command or in the service.
        /// </summary>
        void SetUpDateSearch(GanttCommand command);
    }
}

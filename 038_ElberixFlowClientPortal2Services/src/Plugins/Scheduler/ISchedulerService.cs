/*
 * Declares how scheduler DTOs are built from single data source rows. Assignments and resources
 * take the row plus the names of the columns to read. Tasks take a tasks data source setting
 * instead. It also inherits the date-range pre-search.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Dto.Plugins.Scheduler;
using Elberix.Flow.Client.Portal2.Services.Plugins.VisualPlanning;

namespace Elberix.Flow.Client.Portal2.Services.Plugins.Scheduler
{
    public interface ISchedulerService : IDatePreSearchWithinRangeService
    {
        /// <summary>
        /// The three column names select the assignment, resource and task ids from this one row.
        /// </summary>
        SchedulerAssignmentDto CreateAssignmentDto(
            string assignmentIdColumnName,
            string resourceIdColumnName,
            string taskIdColumnName,
            RowDto row);

        SchedulerTaskDto CreateTasksDto(SchedulerTasksDataSource schedulerTasksDataSource, RowDto row);
        SchedulerResourceDto CreateResourceDto(
            string resourceIdColumnName,
            string resourceTitleColumnName,
            string resourceGroupColumnName,
            RowDto row);
    }
}

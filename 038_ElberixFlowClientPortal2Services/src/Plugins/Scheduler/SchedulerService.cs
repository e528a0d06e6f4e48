/*
 * Builds scheduler view models from data rows, reading each field from the column whose name the
 * caller supplies. Assignments and resources leave a field unset when its column name is empty,
 * while tasks also skip cells that are database nulls. Task and resource models keep the whole
 * source row as extra data. The date range filter used to preselect tasks comes from the inherited
 * base class.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Dto.Plugins.Scheduler;
using Elberix.Flow.Client.Portal2.Services.Plugins.VisualPlanning;

namespace Elberix.Flow.Client.Portal2.Services.Plugins.Scheduler;

public class SchedulerService : DatePreSearchWithinRangeService, ISchedulerService {
    /// <summary>
    /// An empty or null column name leaves that field unset. Unlike the task builder, this method
    /// does not check for database nulls.
    /// </summary>
    public SchedulerAssignmentDto CreateAssignmentDto(string assignmentIdColumnName, string resourceIdColumnName, string taskIdColumnName, RowDto row)
    {
        var assignment = new SchedulerAssignmentDto();
        if (!string.IsNullOrEmpty(assignmentIdColumnName))
        {
            assignment.Id = row[assignmentIdColumnName].ToString();
        }
        if (!string.IsNullOrEmpty(resourceIdColumnName))
        {
            assignment.ResourceId = row[resourceIdColumnName].ToString();
        }
        if (!string.IsNullOrEmpty(taskIdColumnName))
        {
            assignment.TaskId = row[taskIdColumnName].ToString();
        }
        return assignment;
    }

    public SchedulerTaskDto CreateTasksDto(SchedulerTasksDataSource schedulerTasksDataSource, RowDto row)
    {
        var task = new SchedulerTaskDto();

        // Both checks are needed: a field is set only when a column is named and its cell is not
        // DBNull.
        if (!string.IsNullOrEmpty(schedulerTasksDataSource.TaskIdColumnName) && row[schedulerTasksDataSource.TaskIdColumnName] != DBNull.Value)
        {
            task.Id = row[schedulerTasksDataSource.TaskIdColumnName].ToString();
        }
        if(!string.IsNullOrEmpty(schedulerTasksDataSource.TaskStartColumnName) && row[schedulerTasksDataSource.TaskStartColumnName] != DBNull.Value)
        {
            // The cell is formatted as text and parsed again. If parsing fails, the return value
            // is ignored, so start stays default(DateTime), which is DateTime.MinValue, and is
            // still assigned.
            DateTime.TryParse(row[schedulerTasksDataSource.TaskStartColumnName].ToString(), out var start);
            task.Start = start;
        }
        if(!string.IsNullOrEmpty(schedulerTasksDataSource.TaskEndColumnName) && row[schedulerTasksDataSource.TaskEndColumnName] != DBNull.Value)
        {
            DateTime.TryParse(row[schedulerTasksDataSource.TaskEndColumnName].ToString(), out var end);
            task.End = end;
        }
        if (!string.IsNullOrEmpty(schedulerTasksDataSource.TaskTitleColumnName) && row[schedulerTasksDataSource.TaskTitleColumnName] != DBNull.Value)
        {
            task.Title = row[schedulerTasksDataSource.TaskTitleColumnName].ToString();
        }
        // The color column is the only one that is also checked for a plain null value.
        if (!string.IsNullOrEmpty(schedulerTasksDataSource.TaskColorColumnName) && row[schedulerTasksDataSource.TaskColorColumnName] != DBNull.Value && row[schedulerTasksDataSource.TaskColorColumnName] != null)
        {
            task.TaskColor = row[schedulerTasksDataSource.TaskColorColumnName].ToString();
        }

        // The full row goes to the client with the task, so columns without a mapping can still be
        // read there.
        task.TaskData = row;
        return task;
    }

    public SchedulerResourceDto CreateResourceDto(string resourceIdColumnName, string resourceTitleColumnName, string resourceGroupColumnName, RowDto row)
    {
        var resource = new SchedulerResourceDto();
        if (!string.IsNullOrEmpty(resourceIdColumnName))
        {
            resource.Id = row[resourceIdColumnName].ToString();
        }
        if (!string.IsNullOrEmpty(resourceTitleColumnName))
        {
            resource.Title = row[resourceTitleColumnName].ToString();
        }
        if (!string.IsNullOrEmpty(resourceGroupColumnName))
        {
            resource.Group = row[resourceGroupColumnName].ToString();
        }
        // The whole row is kept with the resource, in the same way as TaskData for tasks.
        resource.ResourceData = row;
        return resource;
    }
}

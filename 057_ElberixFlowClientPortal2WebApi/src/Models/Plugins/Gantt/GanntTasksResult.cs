/*
 * Fills a Gantt task from one data row, reading each field from the row column named by the Gantt
 * configuration's tasks data source. Create does nothing unless the configuration is a
 * GanttConfiguration. Each field is set only when its column name is non-empty and the row value
 * is not DBNull, so unmapped or null columns leave the inherited value as it was.
 */
namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Plugins.Gantt
{
    using Elberix.Flow.Client.Portal2.Dto.Datasources;
    using Elberix.Flow.Client.Portal2.Dto.VisualPlanning;
    using Elberix.Flow.Client.Portal2.Plugins.Gantt;
    using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
    using System;
    
    public class GanntTasksResult : TaskDto
    {
        public void Create(PluginConfigurationBase configurationBase, RowDto row)
        {
            if (!(configurationBase is GanttConfiguration configuration)) return;
            if (!string.IsNullOrEmpty(configuration.TasksDataSource.TaskIdColumnName) && row[configuration.TasksDataSource.TaskIdColumnName] != System.DBNull.Value) Id = row[configuration.TasksDataSource.TaskIdColumnName].ToString();

            // A value that fails to parse, such as "3.5", still sets OrderId to 0, because
            // TryParse assigns its out value either way.
            if (!string.IsNullOrEmpty(configuration.TasksDataSource.TaskOrderIdColumnName) && row[configuration.TasksDataSource.TaskOrderIdColumnName] != System.DBNull.Value) {int.TryParse(row[configuration.TasksDataSource.TaskOrderIdColumnName].ToString(), out var orderId); OrderId = orderId; }

            if (!string.IsNullOrEmpty(configuration.TasksDataSource.TaskParentIdColumnName) && row[configuration.TasksDataSource.TaskParentIdColumnName] != System.DBNull.Value)
            {
                var parentId = row[configuration.TasksDataSource.TaskParentIdColumnName].ToString();
                // An empty string is treated like a null here, so it leaves ParentId unchanged.
                if (!string.IsNullOrEmpty(parentId)) ParentId = parentId;
            }

            if (!string.IsNullOrEmpty(configuration.TasksDataSource.TaskStartColumnName) && row[configuration.TasksDataSource.TaskStartColumnName] != System.DBNull.Value)
                {
                    // A value that fails to parse sets Start to DateTime.MinValue rather than
                    // skipping it; parsing uses the current culture.
                    System.DateTime.TryParse(row[configuration.TasksDataSource.TaskStartColumnName].ToString(), out var start);
                    Start = start;
                }

            if (!string.IsNullOrEmpty(configuration.TasksDataSource.TaskEndColumnName) && row[configuration.TasksDataSource.TaskEndColumnName] != System.DBNull.Value)
            {
                // End follows the same rule as Start.
                System.DateTime.TryParse(row[configuration.TasksDataSource.TaskEndColumnName].ToString(), out var end);
                End = end;
            }

            if (!string.IsNullOrEmpty(configuration.TasksDataSource.TaskTitleColumnName) && row[configuration.TasksDataSource.TaskTitleColumnName] != System.DBNull.Value)
                Title = row[configuration.TasksDataSource.TaskTitleColumnName].ToString();


            // These two lines run whenever the configuration check passes, even if no column
            // matched; TaskData keeps the whole row, including columns not mapped above.
            Expanded = true;
            TaskData = row;
        }
    }
}

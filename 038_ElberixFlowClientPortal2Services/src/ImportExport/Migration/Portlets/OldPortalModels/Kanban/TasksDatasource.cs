/*
 * Names the columns holding a task's id, status and order id, plus a sort direction typed as
 * object.
 */
namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.OldPortalModels.Kanban;

public class TasksDatasource
{
    public string TaskIdColumnName { get; set; }
    public string TaskStatusColumnName { get; set; }

    public string TaskOrderIdColumnName { get; set; }
    public object TaskOrderSortDirection { get; set; }
}

/*
 * Groups a kanban board's drop task, double-click task and custom flows; the constructor leaves
 * both tasks null but starts the custom flow list empty.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.OldPortalModels.Common;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.OldPortalModels.Kanban;

public class FlowConfiguration
{
    public Workflow DropTask { get; set; }   
    public Workflow DoubleClickTask { get; set; }
    public List<CustomWorkflow> CustomFlows { get; set; }

    public FlowConfiguration()
    {
        DoubleClickTask = null;
        DropTask = null;
        CustomFlows = new List<CustomWorkflow>();
    }
}

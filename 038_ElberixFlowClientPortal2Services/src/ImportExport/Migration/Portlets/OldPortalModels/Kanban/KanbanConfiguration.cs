/*
 * Root configuration for a kanban portlet, deriving from PluginConfigurationBase and adding the
 * task data source, flow, card, column and colour-rule settings. Its constructor creates all five
 * of these members, so none is null right after construction. The card rows and the colour rule
 * list inside them are still null at that point.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.OldPortalModels.Common;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.OldPortalModels.Kanban;

public class KanbanConfiguration : PluginConfigurationBase
{
    public TasksDatasource TasksDatasource { get; set; }
    public FlowConfiguration FlowConfiguration { get; set; }
    public CardConfiguration CardConfiguration { get; set; }
    public List<ColumnConfiguration> ColumnsConfigurations { get; set; }
    public ColorRulesConfiguration ColorRulesConfiguration { get; set; }

    public KanbanConfiguration()
    {
        TasksDatasource = new TasksDatasource();
        FlowConfiguration = new FlowConfiguration();
        CardConfiguration = new CardConfiguration();
        ColumnsConfigurations = new List<ColumnConfiguration>();
        ColorRulesConfiguration = new ColorRulesConfiguration();
    }
}

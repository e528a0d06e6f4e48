/*
 * Holds the settings of a Kanban board: where task data comes from, how cards and columns look,
 * tooltip and task-count display, compact mode and custom buttons, on top of the base visual
 * planning settings. The constructor gives each member declared here a non-null or false default.
 * KanbanPluginPackage relies on this when it reads DoubleClickTask.Id, DropTask.Id and the column
 * and card lists without null checks.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using Elberix.Flow.Client.Portal2.Plugins.Common;
using Elberix.Flow.Client.Portal2.Plugins.Common.Tooltip;
using Elberix.Flow.Client.Portal2.Plugins.Common.Translations;
using Elberix.Flow.Client.Portal2.Plugins.Common.Workflows;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Plugins.Kanban.Model;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

namespace Elberix.Flow.Client.Portal2.Plugins.Kanban
{
    using Workflow = Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Workflow;

    public class KanbanConfiguration : VisualPlanningConfiguration
    {
        public TasksDataSource TasksDataSource { get; set; }
        public CardConfiguration CardConfiguration { get; set; }
        public List<ColumnConfiguration> KanbanColumnsConfiguration { get; set; }
        public TooltipConfiguration TooltipConfiguration { get; set; }
        public bool HideTaskCount { get; set; }
        public bool CompactMode { get; set; }
        public List<CustomButtonsConfiguration>  CustomButtonsConfiguration { get; set; }

        public KanbanConfiguration()
        {
            TasksDataSource = new TasksDataSource();
            CardConfiguration = new CardConfiguration();
            KanbanColumnsConfiguration = new List<ColumnConfiguration>();
            // DropTask, DoubleClickTask and IconRules are declared on the base type but get their
            // fresh instances here.
            DropTask = new Workflow();
            DoubleClickTask = new Workflow();
            TooltipConfiguration = new TooltipConfiguration();
            IconRules = new List<IconRule>();
            HideTaskCount = false;
            CompactMode = false;
            CustomButtonsConfiguration = new List<CustomButtonsConfiguration>();
        }
    }
}

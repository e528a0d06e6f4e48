/*
 * Holds the scheduler widget's settings. It extends the visual planning configuration with
 * separate resources and assignments queries, workflows, column lists and data sources. The
 * constructor gives each of these an empty object, sets both extra data source types to the
 * database type, turns on the initial load and centers the resources column. MakeSafeContent
 * blanks the connector names and query texts of all three queries and leaves the other settings in
 * place.
 */
using System;
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.Plugins.Common;
using Elberix.Flow.Client.Portal2.Dto.Plugins.Scheduler;
using Elberix.Flow.Client.Portal2.Plugins.Common;
using Elberix.Flow.Client.Portal2.Plugins.Common.Tooltip;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;
using Elberix.Flow.Client.Portal2.DAL.Enums;

namespace Elberix.Flow.Client.Portal2.Plugins.Scheduler;

public class SchedulerConfiguration : VisualPlanningConfiguration, IVisualPlanningDataSourceConfiguration
{
    public bool ReadOnly { get; set; }

    public List<string> SchedulerViews { get; set; }

    public QueryConfiguration ResourcesQuery { get; set; }
    public WorkflowConfiguration ResourcesWorkflow { get; set; }
    public QueryConfiguration AssignmentsQuery { get; set; }
    public WorkflowConfiguration AssignmentsWorkflow { get; set; }
    public IEnumerable<ColumnConfiguration> ResourcesColumnsConfiguration { get; set; }
    public IEnumerable<ColumnConfiguration> AssignmentsColumnsConfiguration { get; set; }

    public SchedulerTasksDataSource TasksDataSource { get; set; }
    public ResourcesDataSource ResourcesDataSource { get; set; }

    public AssignmentsDataSource AssignmentsDataSource { get; set; }
    public PluginConfiguration.Workflow ResizeTask { get; set; }
    public PluginConfiguration.Workflow QuickActions { get; set; }
    public PluginConfiguration.Workflow CreateAction { get; set; }

    [Obsolete("Please use DataSourceType instead, we keep this property only for the migration purposes")]
    public string TasksDataSourceType { get; set; }
    public string ResourcesDataSourceType { get; set; }
    public string AssignmentsDataSourceType { get; set; }
    public Timescale Timescale { get; set; }

    [Obsolete("Deprecated - Please use ResourceColorRules")]
    public List<ResourceColor> ResourcesColor { get; set; }
    public List<ColorRule> ResourceColorRules { get; set; }
    public bool InitializeLoad { get; set; }
    public List<CustomButtonsConfiguration> CustomButtonsConfiguration { get; set; }
    public TooltipConfiguration TooltipConfiguration { get; set; }
    public string DefaultView { get; set; }
    public Alignment? ResourcesColumnAlignment { get; set; }

    public SchedulerConfiguration()
    {
        CustomButtonsConfiguration = new List<CustomButtonsConfiguration>();
        TasksDataSource = new SchedulerTasksDataSource();
        ResourcesDataSource = new ResourcesDataSource();
        AssignmentsDataSource = new AssignmentsDataSource();
        ResourcesQuery = new QueryConfiguration();
        ResourcesWorkflow = new WorkflowConfiguration();
        AssignmentsQuery = new QueryConfiguration();
        AssignmentsWorkflow = new WorkflowConfiguration();
        ResourcesColumnsConfiguration = new List<ColumnConfiguration>();
        AssignmentsColumnsConfiguration = new List<ColumnConfiguration>();
        // Only resources and assignments get a default data source type; the obsolete
        // TasksDataSourceType is left null.
        ResourcesDataSourceType = DatasourceTypeDto.Database;
        AssignmentsDataSourceType = DatasourceTypeDto.Database;
        // DropTask and DoubleClickTask are not declared in this class, so they come from the base
        // configuration. They are initialized here along with the scheduler's own workflows.
        DropTask = new PluginConfiguration.Workflow();
        DoubleClickTask = new PluginConfiguration.Workflow();
        ResizeTask = new PluginConfiguration.Workflow();
        QuickActions = new PluginConfiguration.Workflow();
        CreateAction = new PluginConfiguration.Workflow();
        TooltipConfiguration = new TooltipConfiguration();
        // IconRules and TaskColorRules are inherited as well, and creating them here keeps both
        // rule lists non-null on a new instance.
        IconRules = new List<IconRule>();
        SchedulerViews = new List<string>();
        Timescale = new Timescale();
        ResourcesColor = new List<ResourceColor>();
        ResourceColorRules = new List<ColorRule>();
        TaskColorRules = new List<ColorRule>();
        InitializeLoad = true;
        // Assigning null is the same as leaving DefaultView unset; it only makes the missing
        // default explicit.
        DefaultView = null;
        // The alignment type is nullable, but a new configuration starts centered rather than
        // null.
        ResourcesColumnAlignment = Alignment.Center;
    }

    /// <summary>
    /// Clears the connector name and query text of the inherited Query and of both scheduler
    /// queries. Each of the three query objects must be non-null when this runs.
    /// </summary>
    public override void MakeSafeContent() {
        Query.ConnectorName = null;
        Query.QueryText = null;
        ResourcesQuery.ConnectorName = null;
        ResourcesQuery.QueryText = null;
        AssignmentsQuery.ConnectorName = null;
        AssignmentsQuery.QueryText = null;
    }
}

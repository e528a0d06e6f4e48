/*
 * Settings for a map plugin: the basemap name, separate static and real-time overlay sources,
 * three action workflows, label and tooltip styling, colour and icon rules, and custom buttons.
 * Each overlay source has its own query, workflow, source type and column list. The constructor
 * gives every nested object and list a fresh instance, so code reading a new map need not
 * null-check them. Path, LabelValue, TooltipValue and the two marker colours stay null until set.
 * MakeSafeContent clears the connector name and query text of all three queries.
 */
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Plugins.Common;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Plugins.Map;

using Workflow = Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Workflow;

public class MapConfiguration : StandardDataSourceConfiguration
{
    public string Basemap { get; set; } = "streets";

    public string Path { get; set; }

    public StaticOverlayersDataSource StaticDataSource { get; set; }

    public RealTimeOverlayersDataSource RealTimeDataSource { get; set; }

    public string StaticDataSourceType { get; set; }

    public string RealTimeDataSourceType { get; set; }

    public IEnumerable<ColumnConfiguration> StaticColumnsConfiguration { get; set; }

    public IEnumerable<ColumnConfiguration> RealTimeColumnsConfiguration { get; set; }

    public QueryConfiguration StaticQuery { get; set; }

    public WorkflowConfiguration StaticWorkflow { get; set; }

    public QueryConfiguration RealTimeQuery { get; set; }

    public WorkflowConfiguration RealTimeWorkflow { get; set; }

    public bool StreetSearchTool { get; set; }

    public bool OverlayTool { get; set; }

    public bool BasemapTool { get; set; }

    public Workflow CreateAction { get; set; }

    public Workflow DropTask { get; set; }

    public Workflow DoubleClickTask { get; set; }

    public bool ShowLabel { get; set; }

    public string LabelValue { get; set; }

    public int LabelSize { get; set; }

    public string LabelColor { get; set; } = "#0f0f0f";

    /// <summary>
    /// ShowTooltip and TooltipValue hide the same-named members of PluginConfigurationBase, so code
    /// holding the object as the base type reads different properties than code holding it as
    /// MapConfiguration.
    /// </summary>
    public bool ShowTooltip { get; set; }

    public string TooltipValue { get; set; }

    public int TooltipSize { get; set; }

    public string TooltipColor { get; set; } = "#0f0f0f";

    public List<ColorRule> MapColorRules { get; set; }

    public string MarkerDefaultColor { get; set; }

    public string MarkerSelectionColor { get; set; }

    public List<MapIconRule> MapIconRules { get; set; }

    public List<CustomButtonsConfiguration> CustomButtonsConfiguration { get; set; }

    public MapConfiguration()
    {
        // Repeats what the StandardDataSourceConfiguration constructor already assigns, so the
        // main column list ends up empty either way.
        ColumnsConfiguration = new List<ColumnConfiguration>();
        StaticDataSource = new StaticOverlayersDataSource();
        RealTimeDataSource = new RealTimeOverlayersDataSource();

        StaticColumnsConfiguration = new List<ColumnConfiguration>();
        RealTimeColumnsConfiguration = new List<ColumnConfiguration>();

        // Both overlay sources start as database sources, matching the DataSourceType default set
        // in the base constructor.
        StaticDataSourceType = DatasourceTypeDto.Database;
        RealTimeDataSourceType = DatasourceTypeDto.Database;

        // Static Data Source
        StaticQuery = new QueryConfiguration();
        StaticWorkflow = new WorkflowConfiguration();

        // Real Time Data Source
        RealTimeQuery = new QueryConfiguration();
        RealTimeWorkflow = new WorkflowConfiguration();

        // Each action workflow starts as an empty Workflow whose Id is Guid.Empty, so callers can
        // read Id without a null check.
        DropTask = new Workflow();
        DoubleClickTask = new Workflow();
        CreateAction = new Workflow();

        MapColorRules = new List<ColorRule>();

        MapIconRules = new List<MapIconRule>();

        CustomButtonsConfiguration = new List<CustomButtonsConfiguration>();
    }

    /// <inheritdoc/>
    public override void MakeSafeContent()
    {
        // This override does not call base.MakeSafeContent, so it clears the main Query itself;
        // anything later cleared in the base override must also be repeated here. StaticQuery or
        // RealTimeQuery set to null would throw at this point.
        Query.ConnectorName = null;
        Query.QueryText = null;

        StaticQuery.ConnectorName = null;
        StaticQuery.QueryText = null;

        RealTimeQuery.ConnectorName = null;
        RealTimeQuery.QueryText = null;
    }
}

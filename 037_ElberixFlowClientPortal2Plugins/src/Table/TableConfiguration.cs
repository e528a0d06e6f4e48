/*
 * Table widget settings on top of the standard data source configuration: edit handler, custom
 * buttons, row and cell color rules, drag settings, paging and display options. The constructor
 * creates each nested object and list, including the inherited ColumnsConfiguration, so a new
 * table has no null collections.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Plugins.Common;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;

namespace Elberix.Flow.Client.Portal2.Plugins.Table;

public class TableConfiguration : StandardDataSourceConfiguration
{
    public DefaultPresentationConfiguration DefaultPresentationConfiguration { get; set; }

    public EditHandlerConfiguration EditHandler { get; set; }

    public List<CustomButtonsConfiguration> CustomButtonsConfiguration { get; set; }

    public List<TableColorRule> RowColorRules { get; set; }
    public List<TableColorRule> CellColorRules { get; set; }
    public string nthyColorRule { get; set; }
    public TableDraggable DraggableConfiguration { get; set; }
    public int PageSize { get; set; } = 10;
    public bool WrapContent { get; set; }
    public bool DisableHtmlTags { get; set; }
    public string GridStyle { get; set; }

    public TableConfiguration()
    {
        EditHandler = new EditHandlerConfiguration();
        CustomButtonsConfiguration = new List<CustomButtonsConfiguration>();
        // ColumnsConfiguration is not declared here; it belongs to the base configuration.
        ColumnsConfiguration = new List<ColumnConfiguration>();
        DefaultPresentationConfiguration = new DefaultPresentationConfiguration();
        RowColorRules = new List<TableColorRule>();
        CellColorRules = new List<TableColorRule>();
        DraggableConfiguration = new TableDraggable();
        // GridStyle starts as "Default", while the other strings, nthyColorRule among them, start
        // null.
        GridStyle = "Default";
    }
}

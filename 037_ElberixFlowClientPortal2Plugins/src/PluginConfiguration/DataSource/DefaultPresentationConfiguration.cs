/*
 * Groups the sort, group, cell size and text overflow settings with the name of the primary key
 * column. The constructor creates all four nested objects, so callers can set their fields at
 * once. PrimaryKeyColumn stays null until assigned.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource
{
    public class DefaultPresentationConfiguration
    {
        public SortConfiguration SortConfiguration { get; set; }

        public GroupConfiguration GroupConfiguration { get; set; }

        public CellSizeConfiguration CellSizeConfiguration { get; set; }

        public TextOverflowConfiguration TextOverflowConfiguration { get; set; }

        public string PrimaryKeyColumn { get; set; }

        public DefaultPresentationConfiguration()
        {
            SortConfiguration = new SortConfiguration();
            GroupConfiguration = new GroupConfiguration();
            CellSizeConfiguration = new CellSizeConfiguration();
            TextOverflowConfiguration = new TextOverflowConfiguration();
        }
    }
}

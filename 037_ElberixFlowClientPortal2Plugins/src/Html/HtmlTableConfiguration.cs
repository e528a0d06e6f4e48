/*
 * Holds settings for the HTML table plugin: head and body values, a div switch and a page size,
 * added to the standard data source configuration.
 */
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

namespace Elberix.Flow.Client.Portal2.Plugins.Html
{
  public class HtmlTableConfiguration : StandardDataSourceConfiguration
  {
    public HtmlTableConfiguration() : base()
    {
      // Set here so a newly built configuration never starts with a null presentation setting.
      DefaultPresentationConfiguration = new PluginConfiguration.DataSource.DefaultPresentationConfiguration();
    }

    public string HeadValue { get; set; }
    public string BodyValue { get; set; }
    public PluginConfiguration.DataSource.DefaultPresentationConfiguration DefaultPresentationConfiguration { get; set; }
    public bool IsDiv { get; set; }
    public int PageSize { get; set; } = 10;
  }
}

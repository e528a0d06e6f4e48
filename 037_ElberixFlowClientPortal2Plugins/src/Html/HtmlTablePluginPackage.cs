/*
 * Declares the HTML table plugin package, typed on HtmlTableConfiguration, passing "HtmlTable" to
 * PluginPackageBase.
 */
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;

namespace Elberix.Flow.Client.Portal2.Plugins.Html
{
  public class HtmlTablePluginPackage : PluginPackageBase<HtmlTableConfiguration>
  {
    public HtmlTablePluginPackage()
      : base("HtmlTable")
    {
    }
  }
}

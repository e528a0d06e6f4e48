/*
 * Names of the columns holding a static overlayer's title, type, colour and endpoint; all start
 * null.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.Map;
public class StaticOverlayersDataSource
{
    public string OverlayerTitleColumnName { get; set; }
    public string OverlayerTypeColumnName { get; set; }
    public string ColorColumnName { get; set; }
    public string EndpointColumnName { get; set; }
}

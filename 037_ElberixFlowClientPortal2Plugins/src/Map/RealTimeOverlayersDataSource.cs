/*
 * Names of the columns holding a real-time row's id, latitude, longitude and colour; all start
 * null.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.Map;
public class RealTimeOverlayersDataSource
{
    public string IdColumnName { get; set; }
    public string LatitudeColumnName { get; set; }
    public string LongitudeColumnName { get; set; }
    public string ColorColumnName { get; set; }
}

/*
 * Auto-refresh settings: refreshing starts off, while the nullable interval defaults to 30.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
public class AutoRefreshConfiguration
{
    public bool Refreshable { get; set; }
    public int? TimeInterval { get; set; }
    public AutoRefreshConfiguration()
    {
        TimeInterval = 30;
    }
}

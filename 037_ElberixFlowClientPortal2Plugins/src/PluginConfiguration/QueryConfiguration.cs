/*
 * Connector name and query text, the two values the MakeSafeContent overrides set to null.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration
{
    public class QueryConfiguration
    {
        public string ConnectorName { get; set; }
        public string QueryText { get; set; }
    }
}

/*
 * Grouping switch and the GroupBy value, off and null by default.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration
{
    public class GroupConfiguration
    {
        public bool Groupable { get; set; }
        public string GroupBy { get; set; }
    }
}

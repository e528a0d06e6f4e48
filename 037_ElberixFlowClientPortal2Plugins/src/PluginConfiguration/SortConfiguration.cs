/*
 * Sorting switch, a SortBy value and an Order string; off and null by default.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration
{
    public class SortConfiguration
    {
        public string SortBy { get; set; }
        public string Order { get; set; }
        public bool Sortable { get; set; }
    }
}

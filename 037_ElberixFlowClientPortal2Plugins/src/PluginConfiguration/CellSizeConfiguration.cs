/*
 * Cell padding and font values, both zero until set.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration
{
    public class CellSizeConfiguration
    {
        public int Padding { get; set; }
        public int Font { get; set; }
    }
}

/*
 * Overflow option string plus wrap switches for content and headers, all null or off by default.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration
{
    public class TextOverflowConfiguration
    {
        public string Option { get; set; }
        public bool WrapContent { get; set; }
        public bool WrapHeaders { get; set; }
    }
}

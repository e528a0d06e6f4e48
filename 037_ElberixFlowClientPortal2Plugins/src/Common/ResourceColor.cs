/*
 * Data holder pairing a color string with a resource key.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.Common
{
    public class ResourceColor
    {
        public string Color { get; set; }
        public string ResourceKey { get; set; }
    }
}

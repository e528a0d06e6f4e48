/*
 * Data holder for a primary and a secondary icon string.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.Common
{
    public class Icon
    {
        public string Primary { get; set; }
        public string Secondary { get; set; }
    }
}

/*
 * Adds one TextIcon string to the fields IconRule carries.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.Common
{
    public class MapIconRule : IconRule
    {
        public string TextIcon { get; set; }
    }
}

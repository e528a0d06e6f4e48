/*
 * Adds a TextColor string to the fields ColorRule carries.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.Common
{
    public class TableColorRule : ColorRule
    {
        public string TextColor { get; set; }
    }
}

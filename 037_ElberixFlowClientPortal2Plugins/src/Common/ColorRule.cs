/*
 * Data holder pairing a color with a nullable operator, a field and a value.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.Common
{
    public class ColorRule
    {
        public string Color { get; set; }
        public int? Operator { get; set; }
        public string Field { get; set; }
        public string Value { get; set; }
    }
}

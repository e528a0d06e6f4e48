/*
 * Data holder joining an Icon with a nullable operator, a name, a field and a value.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.Common
{
    public class IconRule
    {
        public Icon Icon { get; set; }
        public int? Operator { get; set; }
        public string Name { get; set; }
        public string Field { get; set; }
        public string Value { get; set; }
    }
}

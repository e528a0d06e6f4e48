/*
 * Plain settable container pairing a login name with property-name and property-value strings and
 * a delimiter string.
 */
namespace Elberix.Connector.AD.Areas.Operations.Model
{
    public class ADUserWithProperties
    {
        public string LoginName { get; set; }
        public string PropertyNames { get; set; }
        public string PropertyValues { get; set; }
        public string Delimiter { get; set; }
        public ADUserWithProperties() { }
    }
}

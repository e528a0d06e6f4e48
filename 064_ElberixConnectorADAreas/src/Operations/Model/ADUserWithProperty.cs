/*
 * Plain settable container pairing a login name with one property name and one property value.
 */
namespace Elberix.Connector.AD.Areas.Operations.Model
{
    public class ADUserWithProperty
    {
        public string LoginName { get; set; }
        public string PropertyName { get; set; }
        public string PropertyValue { get; set; }
        public ADUserWithProperty() { }
    }
}

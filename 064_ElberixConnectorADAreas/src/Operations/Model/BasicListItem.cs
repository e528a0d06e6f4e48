/*
 * Key and value string pair filled by the constructor and still settable afterwards through public
 * setters.
 */
namespace Elberix.Connector.AD.Areas.Operations.Model
{
    public class BasicListItem
    {
        public BasicListItem(string _key, string _value)
        {
            Key = _key;
            Value = _value;
        }

        public string Key { get; set; }
        public string Value { get; set; }
    }
}

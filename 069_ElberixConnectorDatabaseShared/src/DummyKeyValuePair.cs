/*
 * Mutable name-value pair whose string form is only the key; the value may be any object.
 */
namespace Elberix.Connector.Database.Shared
{
    public class DummyKeyValuePair
    {
        public string Key { get; set; }
        public object Value { get; set; }

        public DummyKeyValuePair(string key, object value)
        {
            Key = key;
            Value = value;
            
        }

        public override string ToString()
        {
            return Key;
        }
    }
}

/*
 * Immutable name/value pair that NcRestClient adds to a request as a header.
 */
namespace Elberix.Flow.Client.Portal2.Misc.NcRestClient.Models
{
    public class NcHeader
    {
        public NcHeader(string name, string value)
        {
            Name = name;
            Value = value;

        }
        
        public string Name { get; }
        public string Value { get; }
    }
}

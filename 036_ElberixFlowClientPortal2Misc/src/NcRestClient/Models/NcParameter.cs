/*
 * Name/value pair for a request parameter. The two-argument constructor leaves ParameterType null,
 * and NcRestClient.PrepareRequest sends such a parameter in the query string.
 */
using RestSharp;

namespace Elberix.Flow.Client.Portal2.Misc.NcRestClient.Models
{
    public class NcParameter
    {

        public NcParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public NcParameter(string name, object value, ParameterType parameterType)
        {
            Name = name;
            Value = value;
            ParameterType = parameterType;
        }

        public string Name { get; }
        public object Value { get; }
        public ParameterType? ParameterType { get; }
    }
}

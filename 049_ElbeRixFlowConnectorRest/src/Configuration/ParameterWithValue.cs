/*
 * Pairs a parameter with the value typed in for it in a test; reference mode keeps a shared
 * Parameter as one instance.
 */
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    [DataContract(IsReference = true, Namespace = "http://elberix.se/connector/rest/1.1")]
    public class ParameterWithValue
    {
        [DataMember]
        public Parameter Parameter { get; set; }

        [DataMember]
        public string TestValue { get; set; }
    }
}

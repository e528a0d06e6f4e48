/*
 * Credential test reply with a success flag, a message string and a TestResultType, the same type
 * HealthCheckResult uses for its result.
 */
using System.Runtime.Serialization;
using Elberix.Connector.Shared.Misc.Model;

namespace Elberix.Connector.Shared.Misc.Responses
{
    [DataContract(Namespace = "http://vendor.example/connector/service/miscellaneous/1.0", IsReference = true)]
    public class TestCredentialsResponse : MiscOperationResponse
    {
        [DataMember]
        public bool Success { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public TestResultType ResultType { get; set; }
    }
}

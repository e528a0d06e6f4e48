/*
 * Operation description for an assembly method that also carries the method's declaring type as a
 * serialized string.
 */
namespace ElbeRix.Flow.ApiConnector.Contracts.Assembly
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/1.3")]
    public class AssemblyMethodDescription : OperationDescription
    {
        public AssemblyMethodDescription(string identifier, string displayName, bool hasSideEffects)
            : base(identifier, displayName, hasSideEffects)
        {
        }

        [DataMember]
        public string DeclaringType { get; set; }
    }
}

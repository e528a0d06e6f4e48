/*
 * Trigger descriptions reuse OperationDescription's constructor and members unchanged. The
 * assembly variant adds a serialized DeclaringType string, as AssemblyMethodDescription does.
 */
namespace ElbeRix.Flow.ApiConnector.Contracts
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/1.3")]
    public class TriggerDescription : OperationDescription
    {
        public TriggerDescription(string identifier, string displayName, bool hasSideEffects)
            : base(identifier, displayName, hasSideEffects)
        {
        }
    }

    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/1.3")]
    public class AssemblyTriggerDescription : TriggerDescription
    {
        public AssemblyTriggerDescription(string identifier, string displayName, bool hasSideEffects)
            : base(identifier, displayName, hasSideEffects)
        {
        }

        /// <summary>
        /// Name of the declaring type, stored as a string.
        /// </summary>
        [DataMember]
        public string DeclaringType { get; set; }
    }
}

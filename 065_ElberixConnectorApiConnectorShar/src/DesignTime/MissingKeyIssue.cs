/*
 * An issue that names a missing key and can be dismissed; its base class lists it as a known type
 * for serialization.
 */
namespace Elberix.Connector.ApiConnector.Shared.DesignTime
{
    using System.Runtime.Serialization;

    [DataContract(IsReference = true, Namespace = "http://elberix.se/connector/service/designtime/1.0")]
    public class MissingKeyIssue : OperationConfigurationIssue
    {
        [DataMember]
        public string NameOfMissingKey { get; set; }

        /// <inheritdoc />
        public override RecoverAction RecoverAction => DesignTime.RecoverAction.CanBeDismissed;
    }
}

/*
 * Describes one M3 REST input field as a connector input parameter: identifier, display name and
 * mandatory flag go to the base, and Description is added as a contract member.
 */
using ElbeRix.Flow.ApiConnector.Contracts;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.Rest.M3;

[DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
public class M3RestInputFieldDescription : InputParameterDescription
{
    public M3RestInputFieldDescription(string identifier, string displayName, bool isMandatory)
        : base(identifier, displayName, isMandatory: isMandatory)
    {
        
    }

    [DataMember]
    public string Description { get; set; }
}

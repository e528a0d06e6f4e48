/*
 * Describes an M3 REST matrix parameter as a connector input parameter, with the same shape as the
 * input field description: identifier, display name and mandatory flag, plus Description.
 */
using ElbeRix.Flow.ApiConnector.Contracts;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.Rest.M3;

[DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
public class M3RestMatrixParameter : InputParameterDescription
{
    public M3RestMatrixParameter(string identifier, string displayName, bool isMandatory)
        : base(identifier, displayName, isMandatory: isMandatory)
    {
        
    }

    [DataMember]
    public string Description { get; set; }
}

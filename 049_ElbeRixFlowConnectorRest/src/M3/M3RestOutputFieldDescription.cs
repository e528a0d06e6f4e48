/*
 * Describes one output field of an M3 REST call; the base receives only identifier and display
 * name, and Description is serialized through the data contract.
 */
using ElbeRix.Flow.ApiConnector.Contracts;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.Rest.M3;

[DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
public class M3RestOutputFieldDescription : OutputParamterDescription
{
    public M3RestOutputFieldDescription(string identifier, string displayName)
        : base(identifier, displayName)
    {
        
    }

    [DataMember]
    public string Description { get; set; }
}

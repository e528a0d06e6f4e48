/*
 * Describes one M3 transaction as a connector operation, storing MINM beside the base identifier,
 * which TRNM exposes under a second name.
 */
using ElbeRix.Flow.ApiConnector.Contracts;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.Rest.M3;

[DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
public class M3RestTransactionDescription : OperationDescription
{
    public M3RestTransactionDescription(string identifier, string displayName, bool hasSideEffects, string MINM) 
        : base(identifier, displayName, hasSideEffects)
    {
        this.MINM = MINM;
    }

    [DataMember]
    public string MINM { get; set; }

    public string TRNM => Identifier;

    /// <summary>
    /// Joins MINM and the identifier with a dot, so MINM "X" and identifier "Y" give "X.Y"; a null
    /// MINM concatenates as empty, giving ".Y".
    /// </summary>
    public override string GetGlobalIdentifier() => MINM + "." + Identifier;

    public override string HelpLink => "m3_rest_connector";
}

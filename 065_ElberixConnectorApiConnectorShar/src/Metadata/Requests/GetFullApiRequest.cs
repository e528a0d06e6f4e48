using System.Runtime.Serialization;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Requests;

/// <summary>
///     Represents the request for the full API, as is
/// </summary>
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class GetFullApiRequest : MetadataRequest
{
    /// <summary>
    ///     Gets the type of this request
    /// </summary>
    /// <value>The type of the request.</value>
    [IgnoreDataMember]
    public override MetadataType RequestType => MetadataType.Full;
}

using System.Runtime.Serialization;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Model;

/// <summary>
///     Represents a method argument for an operation used as an output when calling that operation
/// </summary>
/// <seealso cref="ParameterMetadata" />
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class OutputParameterMetadata : ParameterMetadata
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="OutputParameterMetadata" /> class.
    /// </summary>
    public OutputParameterMetadata()
    {
        // The value -1 stands for no row limit, as the value documentation states. The int default
        // of 0 would otherwise read as a limit of zero rows. Like the other constructor defaults,
        // this is not applied when an instance is deserialized, so an omitted member arrives as 0.
        DefaultRowLimit = -1;
    }

    /// <summary>
    ///     Gets or sets a value indicating whether this output argument should be omittad from the connector interface by
    ///     default
    /// </summary>
    /// <value><c>true</c> if this instance is omitted by default; otherwise, <c>false</c>.</value>
    [DataMember]
    public bool IsOmittedByDefault { get; set; }

    /// <summary>
    ///     Gets or sets the default row limit.
    /// </summary>
    /// <value>The default row limit in case this is a complex result; otherwise, -1 (unlimited)</value>
    [DataMember]
    public int DefaultRowLimit { get; set; }
}

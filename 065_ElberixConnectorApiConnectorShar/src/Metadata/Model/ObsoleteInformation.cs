using System.Runtime.Serialization;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Model;

/// <summary>
///     Represents some info about obsolete metadata
/// </summary>
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class ObsoleteInformation : IExtensibleDataObject
{
    /// <summary>
    ///     The message to be shown in hover box, if any
    /// </summary>
    /// <value>The message.</value>
    [DataMember]
    public string Message { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether this instance represents an error.
    /// </summary>
    /// <value><c>true</c> if this instance represents an error otherwise, <c>false</c>.</value>
    [DataMember]
    public bool IsError { get; set; }

    /// <summary>
    ///     Gets or sets the extension data.
    /// </summary>
    /// <value>The extension data.</value>
    public ExtensionDataObject ExtensionData { get; set; }
}

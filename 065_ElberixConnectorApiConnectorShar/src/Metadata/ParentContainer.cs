using System.Runtime.Serialization;

namespace Elberix.Connector.ApiConnector.Shared.Metadata;

/// <summary>
///     Represents the information known about the parent of an operation
/// </summary>
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class ParentContainer : IExtensibleDataObject
{
    /// <summary>
    ///     Gets or sets the identifier for the parent.
    /// </summary>
    /// <value>The identifier.</value>
    [DataMember]
    public string Identifier { get; set; }

    /// <summary>
    ///     Gets or sets the display name of the parent.
    /// </summary>
    /// <value>The display name.</value>
    [DataMember]
    public string DisplayName { get; set; }

    /// <summary>
    ///     Gets or sets the data extension.
    /// </summary>
    /// <value>The extension data.</value>
    public ExtensionDataObject ExtensionData { get; set; }
}

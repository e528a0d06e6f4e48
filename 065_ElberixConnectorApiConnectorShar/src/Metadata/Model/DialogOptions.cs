using System.Runtime.Serialization;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Model;

/// <summary>
///     Class DialogOptions holds options changing the dialog for an operations behavior in design time
/// </summary>
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class DialogOptions : IExtensibleDataObject
{
    /// <summary>
    ///     Gets or sets the title to use in the dialog for this operation. If empty, the operation display name will be used
    ///     instead
    /// </summary>
    /// <value>The title.</value>
    [DataMember]
    public string Title { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether the metadata should be refreshed when closing the dialog.
    /// </summary>
    /// <value><c>true</c> if the metadata should be refreshed on closing of the operation configuration dialog; otherwise, <c>false</c>.</value>
    [DataMember]
    public bool MetadataShouldBeRefreshedOnClose { get; set; }

    /// <summary>
    ///     Gets or sets the height of the the preferred dialog.
    /// </summary>
    /// <value>The height of the preferred dialog, or -1 if no specific preference.</value>
    [DataMember]
    public int PreferredHeight { get; set; }

    /// <summary>
    ///     Gets or sets the width of the preferred dialog.
    /// </summary>
    /// <value>The width of the preferred dialog, or -1 if no specific preference.</value>
    [DataMember]
    public int PreferredWidth { get; set; }

    /// <summary>
    ///     Gets or sets the extension data.
    /// </summary>
    /// <value>The extension data.</value>
    public ExtensionDataObject ExtensionData { get; set; }
}

using System.Runtime.Serialization;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Model;

/// <summary>
///     Requirements on a (or several) file(s) used in an operation
/// </summary>
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class FileInputRequirement : IExtensibleDataObject
{
    /// <summary>
    ///     Gets or sets the extension.
    /// </summary>
    /// <value>The extension.</value>
    [DataMember]
    public string Extension { get; set; } = "dat";

    /// <summary>
    ///     Gets or sets the filter for this file input.
    /// </summary>
    /// <value>The filter.</value>
    [DataMember]
    public string Filter { get; set; }

    /// <summary>
    ///     Gets or sets the title to use in the file input dialog
    /// </summary>
    /// <value>The file dialog title.</value>
    [DataMember]
    public string FileDialogTitle { get; set; }

    /// <summary>
    ///     Gets or sets the extension data.
    /// </summary>
    /// <value>The extension data.</value>
    public ExtensionDataObject ExtensionData { get; set; }
}

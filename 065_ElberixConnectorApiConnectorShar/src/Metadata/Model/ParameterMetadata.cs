using System.Collections.Generic;
using System.Runtime.Serialization;
using Elberix.Connector.Shared.DesignTime.Model;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Model;

/// <summary>
///     Represents metadata about a method argument for an operation
/// </summary>
[KnownType(typeof(InputParameterMetadata))]
[KnownType(typeof(OutputParameterMetadata))]
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public abstract class ParameterMetadata : IExtensibleDataObject
{
    /// <summary>
    ///     Allows initialization of a <see cref="ParameterMetadata" /> instance
    /// </summary>
    protected ParameterMetadata()
    {
        // A parameter starts with an empty list of nested parameters, so simple parameters can be
        // walked without null checks. Entries are typed as ParameterMetadata, which allows input
        // and output parameters to nest in any mix. Deserialization skips this constructor, so a
        // payload lacking ComplexContents leaves it null. IsUnresolved is ignored for
        // serialization, so it is always false on the receiving side regardless of what the sender
        // set.
        ComplexContents = new List<ParameterMetadata>();
    }

    /// <summary>
    ///     Gets or sets the identifier of this argument
    /// </summary>
    /// <value>The identifier.</value>
    [DataMember]
    public string Identifier { get; set; }

    /// <summary>
    ///     Gets or sets the name of the .NET type used for binary serialization back and forth between connector and DMI.
    /// </summary>
    /// <value>The .NET type.</value>
    [DataMember]
    public string Name { get; set; }

    /// <summary>
    ///     Gets or sets the name of this parameter
    /// </summary>
    /// <value>The name.</value>
    [DataMember]
    public string DisplayName { get; set; }

    /// <summary>
    ///     Gets or sets the type of the argument
    /// </summary>
    /// <value>The type.</value>
    [DataMember]
    public VariableType Type { get; set; }

    /// <summary>
    ///     Gets or sets the description of this parameter
    /// </summary>
    /// <value>The description.</value>
    [DataMember]
    public string Description { get; set; }

    /// <summary>
    ///     Gets or sets the order of this input argument compared to its sibblings.
    /// </summary>
    /// <value>The order.</value>
    [DataMember]
    public int Order { get; set; }

    /// <summary>
    ///     Gets or sets the full name of the .NET type.
    /// </summary>
    /// <value>The full name of the .NET type.</value>
    [DataMember]
    public string DotNetTypeName { get; set; }

    /// <summary>
    ///     Gets or sets the name of the type of the innermost type of a generic list.
    /// </summary>
    /// <value>The name of the type of the innermost type of a generic list.</value>
    [DataMember]
    public string DotNetTypeNameOfInnerType { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether this parameter is applicable to be shown in the user interface, or should
    ///     be hidden.
    /// </summary>
    /// <value><c>true</c> if this instance is hidden; otherwise, <c>false</c>.</value>
    [DataMember]
    public bool IsHidden { get; set; }

    /// <summary>
    ///     Gets or sets the metadata describing nested complex parameters (child elements in a complex data object type)
    /// </summary>
    /// <value>The complex contents.</value>
    [DataMember]
    public IList<ParameterMetadata> ComplexContents { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this is an unresolved argument, meaning, it couldn't be resolved by
    /// reflection (DLL) or dynamic type fetch (WebService), but is included in the UI for a
    /// missing type command etc.
    /// </summary>
    /// <value><c>true</c> if this instance is unresolved; otherwise, <c>false</c>.</value>
    [IgnoreDataMember]
    public bool IsUnresolved { get; set; }

    /// <summary>
    ///     Gets or sets the extension data.
    /// </summary>
    /// <value>The extension data.</value>
    #region Implementation of IExtensibleDataObject

    public ExtensionDataObject ExtensionData { get; set; }

    #endregion
}

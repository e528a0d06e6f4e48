using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Model;

/// <summary>
///     Represents a container for operations
/// </summary>
[KnownType(typeof(ErrorContainer))]
[KnownType(typeof(AssemblyContainer))]
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class OperationContainer : IExtensibleDataObject
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="OperationContainer" /> class.
    /// </summary>
    public OperationContainer()
    {
        // A new container starts with an empty parent array, so a root container has zero parents
        // rather than null.
        ParentContainer = new ParentContainer[0];
    }

    /// <summary>
    ///     Gets or sets the identifier of this container
    /// </summary>
    /// <value>The identifier.</value>
    [DataMember]
    public string Identifier { get; set; }

    /// <summary>
    ///     Gets or sets the name of the container
    /// </summary>
    /// <value>The name of the container</value>
    [DataMember]
    public string Name { get; set; }

    /// <summary>
    ///     Gets or sets the display name of this container
    /// </summary>
    /// <value>The display name.</value>
    [DataMember]
    public string DisplayName { get; set; }

    /// <summary>
    ///     Gets or sets the icon for this container. If empty, the default will be used
    /// </summary>
    /// <value>The icon.</value>
    [DataMember]
    public string Icon { get; set; } = string.Empty;

    /// <summary>
    ///     Gets or sets the child containers of this container.
    /// </summary>
    /// <value>The child containers.</value>
    [DataMember]
    public IList<OperationContainer> ChildNodes { get; set; }

    /// <summary>
    ///     Gets or sets the operations available in this operation container
    /// </summary>
    /// <value>The operations.</value>
    [DataMember]
    public IList<OperationMetadata> Operations { get; set; }

    /// <summary>
    ///     Gets or sets the parent nodes.
    /// </summary>
    /// <value>The parent nodes.</value>
    [DataMember]
    public ParentContainer[] ParentContainer { get; set; }

    /// <summary>
    ///     Gets or sets the order of this container compared to its sibblings.
    /// </summary>
    /// <value>The order.</value>
    [DataMember]
    public int Order { get; set; }

    /// <summary>
    ///     Gets or sets the version.
    /// </summary>
    /// <value>The version.</value>
    [DataMember]
    public string Version { get; set; }

    /// <summary>
    ///     Description, if any, of the folder.
    /// </summary>
    /// <value>The description.</value>
    [DataMember]
    public string Description { get; set; } = string.Empty;

    /// <summary>
    ///     Ensures the parent containers are set after deserialization.
    /// </summary>
    /// <param name="context">The streaming context.</param>
    [OnDeserialized]
    private void SetValuesOnDeserialized(StreamingContext context)
    {
        // Data contract deserialization does not run constructors, so a payload without this
        // member would otherwise leave ParentContainer null. This hook restores the same
        // empty-array rule the constructor sets. ChildNodes and Operations get no such fix-up and
        // may be null.
        if (ParentContainer == null) ParentContainer = new ParentContainer[0];
    }

    /// <summary>
    ///     Gets or sets the extension data.
    /// </summary>
    /// <value>The extension data.</value>
    public ExtensionDataObject ExtensionData { get; set; }
}

using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Model;

/// <summary>
///     Represents an operation available in a certain connector
/// </summary>
[KnownType(typeof(AssemblyMethodMetadata))]
[KnownType(typeof(TriggerMetadata))]
[KnownType(typeof(ParameterMetadata))]
[KnownType(typeof(InputParameterMetadata))]
[KnownType(typeof(OutputParameterMetadata))]
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class OperationMetadata : IExtensibleDataObject
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="OperationMetadata" /> class.
    /// </summary>
    public OperationMetadata()
    {
        // An operation starts with an empty parent array, so code walking the parent path sees
        // zero entries instead of null. Unlike OperationContainer, there is no OnDeserialized hook
        // here, so a deserialized operation whose payload lacks ParentNodes keeps null. Inputs and
        // Outputs are not initialized at all and are null until assigned. Order defaults to 1
        // through its initializer, but that initializer also runs only on construction, so a
        // deserialized instance gets the int default of 0 when the member is absent. Icon behaves
        // the same way: it starts as an empty string when constructed, but it may be null after
        // deserialization.
        ParentNodes = new ParentContainer[0];
    }

    /// <summary>
    ///     Gets or sets the identifier of the operation
    /// </summary>
    /// <value>The identifier.</value>
    [DataMember]
    public string Identifier { get; set; }

    /// <summary>
    ///     Gets or sets the name of the operation
    /// </summary>
    /// <value>The name of the operation.</value>
    [DataMember]
    public string Name { get; set; }

    /// <summary>
    ///     Gets or sets the display name of the operation
    /// </summary>
    /// <value>The display name of the operation.</value>
    [DataMember]
    public string DisplayName { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether this operation has side effects.
    ///     <remarks>Execution of some operations will behave differently if running a side effect free run.</remarks>
    /// </summary>
    /// <value><c>true</c> if this operation has side effects; otherwise, <c>false</c>.</value>
    [DataMember]
    public bool HasSideEffects { get; set; }

    /// <summary>
    ///     Gets or sets the description of the operation
    /// </summary>
    /// <value>The description of the operation.</value>
    [DataMember]
    public string Description { get; set; }

    /// <summary>
    ///     Gets or sets the icon for this Operation. If empty, the default will be used
    /// </summary>
    /// <value>The icon.</value>
    [DataMember]
    public string Icon { get; set; } = string.Empty;

    #region Overrides of Object

    /// <summary>
    ///     Returns a <see cref="String" /> that represents this instance.
    /// </summary>
    /// <returns>A <see cref="String" /> that represents this instance.</returns>
    public override string ToString()
    {
        // Returns DisplayName unchanged, so this may be null. ToString is overridden here, so
        // AssemblyMethodMetadata and TriggerMetadata inherit the same text.
        return DisplayName;
    }

    #endregion

    /// <summary>
    ///     Gets or sets the input parameters.
    /// </summary>
    /// <value>The arguments.</value>
    [DataMember]
    public virtual IList<InputParameterMetadata> Inputs { get; set; }

    /// <summary>
    ///     Gets or sets the output parameters.
    /// </summary>
    /// <value>The return parameters.</value>
    [DataMember]
    public virtual IList<OutputParameterMetadata> Outputs { get; set; }

    /// <summary>
    ///     Gets or sets the parent nodes.
    /// </summary>
    /// <value>The parent nodes.</value>
    [DataMember]
    public ParentContainer[] ParentNodes { get; set; }

    /// <summary>
    ///     Gets or sets the order of this operation compared to its sibblings.
    /// </summary>
    /// <value>The order.</value>
    [DataMember]
    public int Order { get; set; } = 1;

    /// <summary>
    /// Gets or sets the help link, if any.
    /// </summary>
    /// <value>The help link.</value>
    [DataMember]
    public string HelpLink { get; set; }

    /// <summary>
    ///     Gets or sets the version.
    /// </summary>
    /// <value>The version.</value>
    [DataMember]
    public string Version { get; set; }

    /// <summary>
    ///     Gets or sets the input file requirement. Only needed for operations requiring file input.
    /// </summary>
    /// <value>The input file requirement.</value>
    [DataMember]
    public FileInputRequirement FileInputRequirement { get; set; }

    /// <summary>
    ///     Gets or sets the type of metadata control used when configuring this operation at design time.
    ///     Only use custom configuration controls to provide features that are not supported by the fixed metadata feature.
    /// </summary>
    /// <value>The metadata control.</value>
    [DataMember]
    public string ConfigurationControl { get; set; }

    /// <summary>
    ///     Gets or sets the type of result control used when configuring this operation at design time.
    ///     Only use custom results controls to provide features that are not supported by the fixed metadata feature.
    /// </summary>
    /// <value>The results control.</value>
    [DataMember]
    public string CustomControl { get; set; }

    /// <summary>
    ///     Gets or sets the dialog options.
    /// </summary>
    /// <value>The dialog options.</value>
    [DataMember]
    public DialogOptions DialogOptions { get; set; }

    /// <summary>
    ///     Gets or sets the custom metadata.
    /// </summary>
    /// <value>The custom metadata.</value>
    [DataMember]
    public string CustomMetadata { get; set; }

    /// <summary>
    ///     What (if any) the default iterator options are
    /// </summary>
    /// <value>The default iterator options.</value>
    [DataMember]
    public IteratorOptions DefaultIteratorOptions { get; set; }

    /// <summary>
    ///     What (if any) the available iterator options are
    /// </summary>
    /// <value>The available iterator options.</value>
    [DataMember]
    public IteratorOptions AvailableIteratorOptions { get; set; }

    /// <summary>
    ///     Gets or sets the obsolete information.
    /// </summary>
    /// <value>The obsolete information.</value>
    [DataMember]
    public ObsoleteInformation ObsoleteInformation { get; set; }

    /// <summary>
    ///     Gets or sets the extension data.
    /// </summary>
    /// <value>The extension data.</value>
    public ExtensionDataObject ExtensionData { get; set; }
}

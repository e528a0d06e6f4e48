using System.Runtime.Serialization;
using Elberix.Connector.Shared.DesignTime.Model;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Model;

/// <summary>
///     Represents a method argument used as an input (or both input and ouput) when calling a method.
/// </summary>
/// <seealso cref="ParameterMetadata" />
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true)]
public class InputParameterMetadata : ParameterMetadata
{
    /// <summary>
    ///     Allows initialization of a <see cref="InputParameterMetadata" /> instance
    /// </summary>
    public InputParameterMetadata()
    {
        // An empty array rather than null means callers can enumerate AllowedValues without a null
        // check on a newly built instance. Deserialization bypasses constructors, so a received
        // instance may still carry null if the sender omitted the member.
        AllowedValues = new string[0];
        // The value -1 marks no length limit. The int default of 0 would instead read as a limit
        // of zero characters. A deserialized instance keeps whatever value the sender wrote, since
        // the constructor does not run then.
        MaxLength = -1;
    }

    /// <summary>
    ///     Gets or sets a value indicating whether this parameter is mandatory
    /// </summary>
    /// <value><c>true</c> if this instance is mandatory; otherwise, <c>false</c>.</value>
    [DataMember]
    public bool IsMandatory { get; set; }

    /// <summary>
    ///     The value used unless a reference or constant value is specified
    /// </summary>
    /// <value>The default value.</value>
    [DataMember]
    public string DefaultValue { get; set; }

    /// <summary>
    ///     Gets or sets the allowed values if the input parameter is of type <see cref="VariableType.Constant" />. Optional.
    /// </summary>
    /// <value>The allowed values.</value>
    [DataMember]
    public string[] AllowedValues { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether allowed values can be multiple.
    /// </summary>
    /// <value><c>true</c> if allowed values can be multiple; otherwise, <c>false</c>.</value>
    [DataMember]
    public bool AllowedValuesCanBeMultiple { get; set; }

    /// <summary>
    ///     Gets or sets validation pattern, i.e. regular expressions that values must satisfy
    /// </summary>
    /// <value>The validation pattern.</value>
    [DataMember]
    public string ValidationPattern { get; set; }

    /// <summary>
    ///     Represents the max length of the parameter value in case it's free text
    /// </summary>
    /// <value>The maximum length.</value>
    [DataMember]
    public int MaxLength { get; set; }

    /// <summary>
    ///     Gets or sets the runtime mode to use per default for this parameter.
    /// </summary>
    /// <value>The default runtime mode.</value>
    [DataMember]
    public RuntimeMode DefaultRuntimeMode { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether this input parameter holds sensitive data.
    /// </summary>
    /// <value><c>true</c> if this instance holds sensitive data; otherwise, <c>false</c>.</value>
    [DataMember]
    public bool IsProtected { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether this input parameter can be used as a configuration reference.
    /// </summary>
    /// <value><c>true</c> if this instance holds configuration specific data; otherwise, <c>false</c>.</value>
    [DataMember]
    public bool CanBeConfigurationReference { get; set; }

    /// <summary>
    ///     Tells us to which parameter this input parameter is mapped
    /// </summary>
    /// <value>The configuration mapping.</value>
    [DataMember]
    public string ConfigurationMapping { get; set; }
}

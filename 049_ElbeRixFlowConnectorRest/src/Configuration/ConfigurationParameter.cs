/*
 * Parameter of kind Configuration whose .NET type is always string, with a flag to mask its value.
 */
namespace ElbeRix.Flow.Connector.Rest.Configuration;

[DataContract(Namespace = "http://elberix.se/connector/rest/1.1", IsReference = true)]
public class ConfigurationParameter : Parameter
{
    [DataMember]
    [Category(CategoryConstants.General)]
    [DisplayName("Name")]
    public override string Name
    {
        // Name always mirrors DisplayName, and any assigned or deserialized Name is discarded.
        get => DisplayName;
        set { } // not allowed
    }

    [Category(CategoryConstants.General)]
    [DisplayName("Parameter kind")]
    public override ParameterKind ParameterKind
    {
        // Writes are ignored so the kind stays Configuration.
        get => ParameterKind.Configuration; set { } // not allowed
    }

    [DataMember]
    [DisplayName("Mask value")]
    [Category(CategoryConstants.DataType)]
    public bool IsProtected { get; set; }

    public override string GetDotNetTypeName()
    {
        return "string";
    }
}

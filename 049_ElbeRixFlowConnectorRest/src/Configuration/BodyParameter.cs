/*
 * Describes the body of a REST operation as a parameter whose kind is always Body and whose type
 * starts as Object. It maps the shared ParameterType onto the narrower BodyParameterType for
 * editing. It picks the generated .NET type name from the model or its transform. After data
 * contract deserialization it corrects the quotation-mark flag, and equality compares that flag,
 * the base parameter and the model.
 */
namespace ElbeRix.Flow.Connector.Rest.Configuration;

using Headers;

[DataContract(Namespace = "http://elberix.se/connector/rest/1.1", IsReference = true)]
public class BodyParameter : Parameter, IEquatable<BodyParameter>
{
    public BodyParameter()
    {
        ParameterType = ParameterType.Object;
    }

    /// <summary>
    /// Has no DataMember, so the data contract serializer neither writes nor restores it.
    /// </summary>
    [Category(CategoryConstants.DataType)]
    [DisplayName("Content-Type")]
    public ContentType ContentType { get; set; }

    [DataMember]
    [Category(CategoryConstants.DataType)]
    [DisplayName("Model")]
    public Model? Model { get; set; }

    /// <summary>
    /// Non-nullable editor view of QuotationMarksOnString; an unset value reads as false.
    /// </summary>
    [DisplayName("Quotation marks around string")]
    [Category(CategoryConstants.DataType)]
    public bool UserEditQuotationMarksOnString
    {
        get => QuotationMarksOnString ?? false;
        set => QuotationMarksOnString = value;
    }

    /// <summary>
    /// Kept nullable so OnDeserialized can tell a stored value from one that was never written.
    /// </summary>
    [DataMember]
    public bool? QuotationMarksOnString { get; set; }

    [DisplayName("Type")]
    [Category(CategoryConstants.DataType)]
    public BodyParameterType BodyParameterType
    {
        get
        {
            // Matching is by enum name: a ParameterType whose name also exists in
            // BodyParameterType maps straight across, File becomes Stream, and every other
            // unmatched type becomes String.
            if (!Enum.TryParse<BodyParameterType>(ParameterType.ToString(), out var type))
            {
                if (ParameterType == ParameterType.File)
                {
                    return BodyParameterType.Stream;
                }
                return BodyParameterType.String;
            }
            return type;
        }
        set
        {
            // The setter converts by underlying number while the getter converts by name, so a
            // value round-trips only where both enums give that name the same number.
            ParameterType = (ParameterType)value;
        }
    }

    [DataMember]
    [DisplayName("Model transformation")]
    [Description("Setup a transformation of Model to another Model.")]
    [Category(CategoryConstants.DataType)]
    public ModelTransform? Transform { get; set; }

    [Category(CategoryConstants.General)]
    [DisplayName("Parameter kind")]
    public override ParameterKind ParameterKind
    {
        get => ParameterKind.Body;
        // Writes are ignored so the kind stays Body.
        set { }
    }

    public override string GetDotNetTypeName()
    {
        if (ParameterType == ParameterType.Computed)
        {
            return "string";
        }
        if (ParameterType == ParameterType.Object)
        {
            // A transform other than None takes precedence, and the type becomes the transform's
            // source model in the generated model namespace.
            if (Transform != null && Transform != ModelTransform.None)
            {
                return "ElbeRix.Connector.Generated.Rest.Model." + Transform.SourceModel.TypeName;
            }

            // Model is assumed non-null for Object bodies; the Undefined model keeps its bare type
            // name, while any other model is qualified with the generated namespace.
            if (Model!.Name == Model.Undefined.Name)
            {
                return Model.TypeName;
            }

            return "ElbeRix.Connector.Generated.Rest.Model." + Model.TypeName;
        }
        return base.GetDotNetTypeName();
    }

    public bool Equals(BodyParameter? other)
    {
        if (other == null)
        {
            return false;
        }
        if (ReferenceEquals(this, other))
        {
            return true;
        }
        // Transform and ContentType take no part in equality.
        return QuotationMarksOnString == other.QuotationMarksOnString && base.Equals(other) && Equals(Model, other.Model);
    }

    public override bool Equals(object? obj)
    {
        if (obj == null)
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        // Requires the exact runtime type, so an instance of a derived class never equals a plain
        // BodyParameter.
        if (obj.GetType() != GetType())
        {
            return false;
        }
        return Equals((BodyParameter)obj);
    }

    public override int GetHashCode()
    {
        // Every instance gets the same hash, which stays consistent with Equals however the
        // compared properties change.
        return -1;
    }

    public static bool operator ==(BodyParameter? left, BodyParameter? right)
    {
        // Resolves to object.Equals(object, object), which handles nulls and then calls the
        // virtual Equals(object).
        return Equals(left, right);
    }

    public static bool operator !=(BodyParameter? left, BodyParameter? right)
    {
        return !Equals(left, right);
    }

    [OnDeserialized]
    public void OnDeserialized(StreamingContext context)
    {
        // Example: a String body stored without the flag gets true, and one stored with false
        // keeps false; any non-String body is set to false whatever was stored.
        if (BodyParameterType == BodyParameterType.String)
        {
            //Fix incorrect default of BodyParam if uninitialised
            if (!QuotationMarksOnString.HasValue)
            {
                QuotationMarksOnString = true;
            }
        }
        else
        {
            QuotationMarksOnString = false;
        }
    }
}

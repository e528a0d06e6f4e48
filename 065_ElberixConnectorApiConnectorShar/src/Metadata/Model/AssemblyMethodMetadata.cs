using System.Runtime.Serialization;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Model;

/// <summary>
///     Represents metadata about a method from an assembly
/// </summary>
/// <seealso cref="OperationMetadata" />
/// <seealso cref="IAssemblyOperation" />
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true,
    Name = "OperationMetadata")]
public class AssemblyMethodMetadata : OperationMetadata, IAssemblyOperation
{
    /// <summary>
    ///     Gets or sets the declaring type.
    /// </summary>
    /// <value>The declaring type.</value>
    [DataMember]
    public string DeclaringType { get; set; }

    #region Implementation of IAssemblyOperation

    /// <summary>
    ///     The name of the assembly this operation belongs to
    /// </summary>
    /// <value>Name of the assembly.</value>
    [DataMember]
    public string AssemblyName { get; set; }

    [IgnoreDataMember]
    public Type OriginType { get; set; }

    [DataMember]
    public bool IsExceptionAware { get; set; }

    [DataMember]
    public ParentContainer[] ParentContainers { get; set; }

    [IgnoreDataMember]
    public OperationAvailabilityState Availability { get; set; } = new OperationAvailabilityState();

    #endregion
}

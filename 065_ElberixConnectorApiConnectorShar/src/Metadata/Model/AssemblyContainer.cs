using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Model;

/// <summary>
///     Represents a container with technical metadata name information
/// </summary>
/// <seealso cref="OperationContainer" />
[DataContract(Namespace = "http://elberix.se/connector/service/metadata/1.0", IsReference = true,
    Name = "OperationContainer")]
public class AssemblyContainer : OperationContainer
{
    /// <summary>
    ///     Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
    #region Overrides of OperationContainer

    public override string ToString()
    {
        // Returns DisplayName as is, so this yields null when no display name was set.
        return DisplayName;
    }

    #endregion

    /// <summary>
    ///     Determines whether this instance has operations, as in, if this or any child container actually contains any
    ///     operations
    /// </summary>
    /// <returns><c>true</c> if this instance has any operations otherwise, <c>false</c>.</returns>
    public bool HasOperations()
    {
        // Operations and ChildNodes are not initialized by the base constructor or after
        // deserialization, so a null collection is treated as empty.
        if (Operations != null && Operations.Any()) return true;

        // The recursion walks only AssemblyContainer children; other container types in ChildNodes
        // count as having no operations. The depth of recursion equals the depth of the container
        // tree.
        return ChildNodes != null && ChildNodes.Any() && ChildNodes.OfType<AssemblyContainer>().Any(c => c.HasOperations());
    }

    /// <summary>
    ///     Gets or sets the origin type.
    /// </summary>
    /// <value>The origin type.</value>
    [IgnoreDataMember]
    public Type OriginType { get; set; }

    /// <summary>
    ///     Gets or sets the name of the assembly this container is defined in
    /// </summary>
    /// <value>The name of the declaring asssembly.</value>
    [DataMember]
    public string AssemblyName { get; set; }
}

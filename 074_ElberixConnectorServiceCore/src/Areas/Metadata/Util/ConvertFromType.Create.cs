using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Shared.DesignTime.Model;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Util;

public partial class ConvertFromType
{
    /// <summary>
    /// The description of one parameter of the given kind, with the members already described
    /// (empty for a scalar).
    /// </summary>
    public static T CreateOperationParameterDescription<T>(Func<Guid> id, string name, string displayName, VariableType type, IList<ParameterMetadata> complexContents, bool isMandatory, Type sourceType)
        where T : ParameterMetadata, new()
    {
        var description = new T
        {
            Identifier = id().ToString(),
            Name = name,
            DisplayName = displayName,
            Type = type,
            DotNetTypeName = sourceType.AssemblyQualifiedName,
            ComplexContents = new List<ParameterMetadata>(complexContents)
        };
        if (description is InputParameterMetadata input)
            input.IsMandatory = isMandatory;
        return description;
    }
}

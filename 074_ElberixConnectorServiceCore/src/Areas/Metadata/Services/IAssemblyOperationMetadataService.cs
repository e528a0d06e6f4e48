using Elberix.Connector.ApiConnector.Shared.Metadata;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Service.Core.DbContext;
using Elberix.Connector.Shared.Configuration.Model;
using System.Reflection;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Services;

/// <summary>
/// Builds operation metadata by reflection over attributes. When no creation func is passed, the
/// attribute decides which container type is created.
/// </summary>
public interface IAssemblyOperationMetadataService<TConfig, TContainer, TOperation>
	where TConfig : ConnectorConfigurationBase
	where TContainer : AssemblyContainer, new()
	where TOperation : OperationMetadata, IAssemblyOperation, new()
{
	/// <summary>
	/// Creates a list of root containers from the provided assembly by using the ApiMetadataServiceAttribute.
	/// The provided func has to create an AssemblyContainer. The type of the method description is used to create an instance.
	/// Providing a func to create the containers is optional. When not provided, the type will be parsed for the attribute to get the type of the class
	/// to use to instantiate a new container.
	/// </summary>
	IEnumerable<TContainer> ListRootContainers(System.Reflection.Assembly assembly, Func<Type, TContainer> containerCreationFunc = null);

	/// <summary>
	/// Creates a list of child containers from the provided type by using the ApiMetadataServiceAttribute.
	/// The provided func has to create an AssemblyContainer. The type of the method description is used to create an instance.
	/// Providing a func to create the containers is optional. When not provided, the type will be parsed for the attribute to get the type of the class
	/// to use to instantiate a new container.
	/// </summary>
	IEnumerable<TContainer> ListOperationContainers(Type parent, Func<Type, TContainer> containerCreationFunc = null);

	/// <summary>
	/// Reads all the methods for a given metadata service and creates a list of operations from the methods marked with the
	/// ApiMetadataOperationAttribute attribute. The optional Func can be used to manipulate an operation if needed for custom logic.
	/// </summary>
	IEnumerable<TOperation> ListOperations(TConfig config, Type type, bool includeDisabledOperations, Func<MethodInfo, bool> methodSelectionPredicate = null, Func<MethodInfo, TOperation> assemblyMethodCreationFunc = null);

	/// <summary>
	/// Parses all types in the given type to get the containers to which a type belongs.
	/// </summary>
	ParentContainer[] PopulateParentContainers(Type t);

	/// <summary>
	/// Reads all the input parameters for a given method and creates a list of parameters
	/// from the parameters marked with the ApiMetadataIdentityAttribute attribute.
	/// </summary>
	IEnumerable<InputParameterMetadata> ListInputParameters(MethodInfo method);

	/// <summary>
	/// Reads all the output parameters for a given method and creates a list of parameters
	/// from the parameters marked with the ApiMetadataIdentityAttribute attribute.
	/// </summary>
	IEnumerable<OutputParameterMetadata> ListOutputParameters(MethodInfo method);

	/// <summary>
	/// Finds the method in an assebly that is represented by the provided operation.
	/// </summary>
	MethodInfo FindMethod(System.Reflection.Assembly assembly, TOperation operation);
}

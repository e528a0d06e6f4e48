/*
 * Builds design-time metadata for connector operations by reflecting over an assembly. Public
 * top-level classes marked with ContainerAttribute become root containers, and their public nested
 * marked classes become sub-containers. Marked methods on a type become operations with input and
 * output parameter descriptions. ListOperations fills each operation from its method's attributes,
 * hands parameter shapes to ListInputParameters and ListOutputParameters, records the chain of
 * enclosing containers and filters by availability. FindMethod reverses the mapping by resolving
 * stored operation metadata back to a MethodInfo. The listing methods are iterators, so no
 * reflection runs until their result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Elberix.Connector.ApiConnector.Shared.Metadata;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.Service.Core.Areas.Metadata.Exceptions;
using Elberix.Connector.Service.Core.Areas.Metadata.Util;
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Shared.DesignTime.Model;
using ExtensionAttribute = System.Runtime.CompilerServices.ExtensionAttribute;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Services
{
    public class AssemblyOperationMetadataService<TConfig, TContainer, TOperation> : IAssemblyOperationMetadataService<TConfig, TContainer, TOperation>
        where TConfig : ConnectorConfigurationBase
        where TContainer : AssemblyContainer, new()
        where TOperation : OperationMetadata, IAssemblyOperation, new()
    {
        /// <summary>
        /// Used only when disabled operations are to be excluded; it calculates each operation's
        /// availability for the given config.
        /// </summary>
        private readonly IOperationAvailabilityService<TConfig> operationAvailabilityService;

        /// <summary>
        /// Default method filter: the method must carry OperationAttribute and be declared on the
        /// type being inspected, so inherited methods are skipped.
        /// </summary>
        private readonly Func<MethodInfo, bool> defaultMethodSelectionPredicate = info => info.GetCustomAttribute<OperationAttribute>() != null && info.DeclaringType == info.ReflectedType;

        public AssemblyOperationMetadataService(IOperationAvailabilityService<TConfig> operationAvailabilityService)
        {
            this.operationAvailabilityService = operationAvailabilityService;
        }

        public IEnumerable<TContainer> ListRootContainers(System.Reflection.Assembly assembly, Func<Type, TContainer> containerCreationFunc = null)
        {
            // Only top-level (DeclaringType null) public classes with ContainerAttribute qualify;
            // nested containers are listed by ListOperationContainers.
            foreach (var declaringType in assembly.GetTypes().Where(t => t.GetCustomAttribute<ContainerAttribute>() != null).Where(t => t.DeclaringType == null && t.IsClass && t.IsPublic))
            {
                // The optional factory lets callers supply a derived or pre-built container
                // instance, but every property set below is overwritten afterwards regardless.
                var container = containerCreationFunc != null ? containerCreationFunc.Invoke(declaringType) : new TContainer();

                container.AssemblyName = assembly.FullName;
                container.Name = declaringType.FullName;
                // The display name falls back to the short type name when DisplayNameAttribute is
                // absent; description and icon fall back to empty strings.
                container.DisplayName = declaringType.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? declaringType.Name;
                container.OriginType = declaringType;
                container.Description = declaringType.GetCustomAttribute<DescriptionAttribute>()?.Description ?? string.Empty;
                container.Icon = declaringType.GetCustomAttribute<IconAttribute>()?.IconId ?? string.Empty;
                container.Identifier = (declaringType.GetCustomAttribute<ContainerAttribute>()?.Id ?? Guid.Empty).ToString();
                container.Order = declaringType.GetCustomAttribute<ContainerAttribute>()?.Order ?? 1;

                yield return container;
            }
        }

        public IEnumerable<TContainer> ListOperationContainers(Type parent, Func<Type, TContainer> containerCreationFunc = null)
        {
            // Only the direct public nested classes of parent are examined, so deeper levels need
            // a further call for each child container.
            foreach (var declaringType in parent.GetNestedTypes().Where(t => t.GetCustomAttribute<ContainerAttribute>() != null).Where(t => t.IsClass && t.IsNestedPublic))
            {
                var container = containerCreationFunc != null ? containerCreationFunc.Invoke(declaringType) : new TContainer();

                container.AssemblyName = declaringType.Assembly.FullName;
                container.Name = declaringType.FullName;
                container.DisplayName = declaringType.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? declaringType.Name;
                container.OriginType = declaringType;
                container.Description = declaringType.GetCustomAttribute<DescriptionAttribute>()?.Description ?? string.Empty;
                container.Icon = declaringType.GetCustomAttribute<IconAttribute>()?.IconId ?? string.Empty;
                container.Identifier = (declaringType.GetCustomAttribute<ContainerAttribute>()?.Id ?? Guid.Empty).ToString();
                container.Order = declaringType.GetCustomAttribute<ContainerAttribute>()?.Order ?? 1;

                yield return container;
            }
        }

        public IEnumerable<TOperation> ListOperations(TConfig config, Type type, bool includeDisabledOperations, Func<MethodInfo, bool> methodSelectionPredicate = null, Func<MethodInfo, TOperation> assemblyMethodCreationFunc = null)
        {
            // Null arguments fall back to the default filter and to a factory that creates a plain
            // new TOperation.
            methodSelectionPredicate ??= this.defaultMethodSelectionPredicate;
            assemblyMethodCreationFunc ??= m => new TOperation();

            foreach (var method in type.GetMethods().Where(methodSelectionPredicate))
            {
                var operationAttribute = method.GetCustomAttribute<OperationAttribute>();

                var operation = 
                    assemblyMethodCreationFunc.Invoke(method);

                operation.Name = method.Name;
                operation.DisplayName = operationAttribute.Caption;
                operation.OriginType = method.DeclaringType;
                operation.DeclaringType = method.DeclaringType?.FullName;
                // The DescriptionAttribute text wins only when non-empty; otherwise the caption is
                // reused, e.g. no DescriptionAttribute and caption "Send mail" gives the
                // description "Send mail".
                operation.Description = !string.IsNullOrEmpty(method.GetCustomAttribute<DescriptionAttribute>()?.Description) ? method.GetCustomAttribute<DescriptionAttribute>()?.Description : operationAttribute.Caption;
                operation.Identifier = operationAttribute.Id;
                operation.Icon = operationAttribute?.IconId ?? String.Empty;
                // ToList materialises the lazy parameter iterators, so the operation holds fixed
                // lists instead of re-running reflection on every read.
                operation.Inputs = ListInputParameters(method).ToList();
                operation.Outputs = ListOutputParameters(method).ToList();
                operation.IsExceptionAware = operationAttribute.IsExceptionAware;
                // The container chain is computed from type, the type being listed, not from
                // method.DeclaringType; with the default filter both are the same type.
                operation.ParentContainers = PopulateParentContainers(type);

                // When disabled operations are requested, Availability is not recalculated and
                // keeps whatever value the created operation already holds, and the check below
                // reads that value.
                if (!includeDisabledOperations)
                {
                    operation.Availability = operationAvailabilityService.CalculateAvailability(config, operation);
                }

                if (operation.Availability.IsOperationAvailable)
                {
                    yield return operation;
                }
            }
        }

        /// <summary>
        /// Walks outward through enclosing types while each carries ContainerAttribute, then
        /// reverses the list so the outermost container comes first. For Outer.Inner with both
        /// marked, the loop collects Inner then Outer and returns [Outer, Inner]; if t itself is
        /// unmarked, the result is empty.
        /// </summary>
        public ParentContainer[] PopulateParentContainers(Type t)
        {
            List<ParentContainer> parentContainers = new List<ParentContainer>();
            
            while (t != null)
            {
                var containerAttribute = t.GetCustomAttribute<ContainerAttribute>();
                if (containerAttribute == null)
                {
                    break;
                }

                parentContainers.Add(new ParentContainer()
                {
                    DisplayName = t.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? t.Name,
                    Identifier = containerAttribute.Id.ToString()
                });

                t = t.DeclaringType;
            }

            parentContainers.Reverse();

            return parentContainers.ToArray();
        }

        public IEnumerable<InputParameterMetadata> ListInputParameters(MethodInfo method)
        {
            var parameterInfos = method.GetParameters();

            var knownInputDescriptions = new List<InputParameterMetadata>();

            // Parameters without a usable name are skipped, and parameters whose types
            // ConvertFromType rejects as inputs produce no metadata.
            foreach (var parameterInfo in parameterInfos.Where(mp => !string.IsNullOrWhiteSpace(mp.Name)))
            {
                if (ConvertFromType.TypeCanBeUsedAsInput(parameterInfo.ParameterType))
                {
                    // The id is passed as a delegate, so GetInputId runs only if the helper
                    // invokes it; knownInputDescriptions is the same list for every parameter of
                    // this method.
                    var inputParameterDescription = ConvertFromType.GetInputParameterDescription(
                        id: () => ConvertFromType.GetInputId(parameterInfo),
                        name: parameterInfo.Name,
                        displayName: ConvertFromType.GetDisplayName(parameterInfo),
                        isMandatory: ConvertFromType.GetIsMandatory(parameterInfo),
                        isReflectionOnly: ConvertFromType.GetIsReflectionOnly(parameterInfo),
                        sourceType: parameterInfo.ParameterType,
                        knownInputDescriptions, 
                        ConvertFromType.GetAllowedValue(parameterInfo));

                    inputParameterDescription.Order = ConvertFromType.GetOrder(parameterInfo);

                    inputParameterDescription.DefaultValue = ConvertFromType.GetDefaultValue(parameterInfo);
                    inputParameterDescription.ValidationPattern = ConvertFromType.GetValidationPattern(parameterInfo);
                    inputParameterDescription.IsProtected = ConvertFromType.GetIsPassword(parameterInfo);
                    inputParameterDescription.CanBeConfigurationReference = ConvertFromType.GetCanBeConfigurationReference(parameterInfo);
                    inputParameterDescription.ConfigurationMapping = ConvertFromType.GetConfigurationMapping(parameterInfo);
                    inputParameterDescription.DefaultRuntimeMode = ConvertFromType.GetDefaultRuntimeValueMapping(parameterInfo);

                    // A non-blank default value with no explicit runtime mode is treated as a
                    // constant, e.g. default "10" with RuntimeMode.None becomes
                    // RuntimeMode.Constant; an explicit mode is kept.
                    if (inputParameterDescription.DefaultRuntimeMode == RuntimeMode.None && !string.IsNullOrWhiteSpace(inputParameterDescription.DefaultValue))
                    {
                        inputParameterDescription.DefaultRuntimeMode = RuntimeMode.Constant;
                    }

                    yield return inputParameterDescription;
                }
            }
        }

        public IEnumerable<OutputParameterMetadata> ListOutputParameters(MethodInfo method)
        {
            var knownReturnDescriptions = new List<OutputParameterMetadata>();

            // Methods returning void or non-generic Task have no output, so the sequence is empty;
            // every other method yields exactly one parameter named Output.
            if (method.ReturnType == typeof(void))
            {
                yield break;
            }

            if (method.ReturnType == typeof(Task))
            {
                yield break;
            }

            OutputParameterMetadata outputParameterDescription;

            // For Task<T> the described type is the awaited T, e.g. Task<string> is described as
            // string, while the display name and reflection-only flag are still read from the
            // Task<T> type itself.
            if (method.ReturnType.IsGenericType && method.ReturnType.GetGenericTypeDefinition() == typeof(Task<>))
            {
                // If the operation attribute carries no output id, a new Guid is generated
                // whenever the delegate runs, so that id differs between calls.
                outputParameterDescription = ConvertFromType.GetOutputParameterDescription(
                    id: () => method.GetCustomAttribute<OperationAttribute>()?.OutputParameterId ?? Guid.NewGuid(), 
                    name: "Output",
                    displayName: ConvertFromType.GetDisplayName(method.ReturnType, "Output"),
                    isReflectionOnly: ConvertFromType.GetIsReflectionOnly(method.ReturnType),
                    sourceType: method.ReturnType.GetGenericArguments()[0],
                    knownOutputParameters: knownReturnDescriptions);
            }
            else
            {
                outputParameterDescription = ConvertFromType.GetOutputParameterDescription(
                    id: () => method.GetCustomAttribute<OperationAttribute>()?.OutputParameterId ?? Guid.NewGuid(), 
                    name: "Output",
                    displayName: ConvertFromType.GetDisplayName(method.ReturnType, "Output"),
                    isReflectionOnly: ConvertFromType.GetIsReflectionOnly(method.ReturnType),
                    sourceType: method.ReturnType,
                    knownOutputParameters: knownReturnDescriptions);
            }

            yield return outputParameterDescription;
        }

        /// <summary>
        /// Resolves stored metadata back to a public method in three steps: match by
        /// OperationAttribute id, then by name if exactly one public method has that name, then by
        /// name plus parameter types rebuilt from the input type names. GenericMetadataException is
        /// thrown if the type is missing or the final lookup finds nothing.
        /// </summary>
        public MethodInfo FindMethod(System.Reflection.Assembly assembly, TOperation operation)
        {
            var declaringType = assembly.GetType(operation.DeclaringType);

            if (declaringType == null) 
                throw new GenericMetadataException($"Could not find type '{operation.DeclaringType}' in assembly '{assembly.FullName}'");

            var methods = declaringType.GetMethods();

            var findMethod = methods.FirstOrDefault(m => m.GetCustomAttribute<OperationAttribute>()?.Id == operation.Identifier);

            if (findMethod != null)
            {
                return findMethod;
            }

            var namedMethods = methods.Where(m => m.Name == operation.Name).ToList();

            // An overloaded name (more than one match) or no match at all falls through to the
            // signature lookup.
            if (namedMethods?.Count == 1)
            {
                return namedMethods.First();
            }

            // Type.GetType returns null for a name it cannot resolve, and GetMethod rejects a null
            // entry in the type array with an exception rather than returning null.
            var parameterTypes = operation.Inputs.Select(d => Type.GetType(d.DotNetTypeName));
            var retVal = declaringType.GetMethod(operation.Name, parameterTypes.ToArray());

            if (retVal == null)
                throw new GenericMetadataException($"Could not find method '{operation.Name}' in type '{operation.DeclaringType}' in assembly '{assembly.FullName}'");

            return retVal;
        }
    }
}

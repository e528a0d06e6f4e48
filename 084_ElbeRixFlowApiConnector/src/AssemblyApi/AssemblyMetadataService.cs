/*
 * Builds a tree of API nodes by reflection, from the top-level public classes of an assembly or
 * from one given type, and answers metadata queries from that prebuilt tree. Each constructor
 * calls ProcessType once per class. ProcessType turns the class's selected methods into operations
 * through DLLConverter and reaches nested types through GetSubContainers, which recurses down the
 * nesting levels. The query methods do no reflection: they return the stored root list or read
 * fields of the node or operation passed in the request.
 */
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.Assembly;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace ElbeRix.Flow.ApiConnector.AssemblyApi
{
    public class AssemblyMetadataService : IApiConnectorMetadataService
    {
        /// <summary>
        /// Root nodes, filled only during construction and handed out as this same list by
        /// GetRootNodes.
        /// </summary>
        private readonly List<ApiTreeNode> nodes;


        public AssemblyMetadataService(
            Assembly assembly,
            Func<MethodInfo, bool> methodSelectionPredicate,
            BindingFlags nestedTypeBindingFlags = BindingFlags.Public,
            Func<string, string, bool, AssemblyMethodDescription>
                assemblyMethodCreationFunc = null)
        {
            this.nodes = new List<ApiTreeNode>();

            
            // Nested types are excluded here because GetSubContainers reaches them under their
            // declaring class; listing them here too would show them twice. Roots come out ordered
            // by simple name.
            var types =
                    from type in assembly.GetTypes()
                    where type.DeclaringType == null   // avoid nested types
                          && type.IsClass              // accept only classes
                          && type.IsPublic             // accept only public classes
                    orderby type.Name
                    select type;

            foreach (Type type in types)
                ProcessType(methodSelectionPredicate, type, nestedTypeBindingFlags, assemblyMethodCreationFunc);
        }

        public AssemblyMetadataService(
            Type type,
            Func<MethodInfo, bool> methodSelectionPredicate,
            BindingFlags nestedTypeBindingFlags = BindingFlags.Public,
            Func<string, string, bool, AssemblyMethodDescription>
                assemblyMethodCreationFunc = null)
        {
            this.nodes = new List<ApiTreeNode>();


            // The given type is processed without the public, class and top-level checks the
            // assembly constructor applies, so the root list ends up with zero or one node.
            ProcessType(methodSelectionPredicate, type, nestedTypeBindingFlags, assemblyMethodCreationFunc);
        }

        private void ProcessType(Func<MethodInfo, bool> methodSelectionPredicate,
            Type              type,
            BindingFlags      nestedTypeBindingFlags = BindingFlags.Public,
            Func<string, string, bool, AssemblyMethodDescription>
                              assemblyMethodCreationFunc = null)
        {
            // The identifier is the full type name. The display name falls back to the simple name
            // when DisplayNameAttribute is absent, and description and icon fall back to empty
            // strings.
            var node = new AssemblyApiTreeNode(type.FullName,
                type.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? type.Name)
            {
                OriginType = type,
                Description = type.GetCustomAttribute<DescriptionAttribute>()?.Description ?? string.Empty,
                Icon = type.GetCustomAttribute<TreeIconAttribute>()?.IconID ?? string.Empty,
            };

            // GetMethods() returns public methods, inherited ones included, so the predicate alone
            // decides which become operations. Operations are sorted by Order, then by
            // DisplayName.
            node.Operations = (from m in type.GetMethods().Where(methodSelectionPredicate)
                               select DLLConverter.ToMethodDescription(m, node, BindingFlags.Instance | BindingFlags.Public,
                                   assemblyMethodCreationFunc)).OrderBy(o => o.Order)
                .ThenBy(o => o.DisplayName).ToList();

            node.ChildNodes = GetSubContainers(type, node, methodSelectionPredicate, nestedTypeBindingFlags, assemblyMethodCreationFunc)
                .OrderBy(n => n.DisplayName).ToList<ApiTreeNode>();

            // A class with no selected methods and no surviving nested containers is dropped. For
            // example, a class whose methods all fail the predicate and which has no nested types
            // yields no root.
            if (node.Operations.Any() || node.ChildNodes.Any())
                nodes.Add(node);
        }

        private static List<AssemblyApiTreeNode> GetSubContainers(Type type,
            AssemblyApiTreeNode parentNode, Func<MethodInfo, bool> predicate,
            BindingFlags                       nestedTypeBindingFlags = BindingFlags.Public,
            Func<string, string, bool, AssemblyMethodDescription>
                                               assemblyMethodCreationFunc = null)
        {
            // Each sub node's ParentNodes combines the parent's own ancestors with an entry for
            // the parent, so a node two levels down carries both the root and its direct parent.
            var typeContainers =
                type.GetNestedTypes(nestedTypeBindingFlags).Select(subType =>
                {
                    var subNode = new AssemblyApiTreeNode(subType.FullName,
                        subType.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? subType.Name)
                    {
                        OriginType = subType,
                        Description = subType.GetCustomAttribute<DescriptionAttribute>()?.Description ?? string.Empty,
                        Icon = subType.GetCustomAttribute<TreeIconAttribute>()?.IconID ?? string.Empty,
                        ParentNodes = parentNode.ParentNodes.And(new ParentNode() { DisplayName = parentNode.DisplayName, Identifier = parentNode.Identifier})
                            .ToArray()
                    };

                    subNode.Operations = (from m in subType.GetMethods().Where(predicate)
                                          select DLLConverter.ToMethodDescription(m, subNode, BindingFlags.Instance | BindingFlags.Public,
                                              assemblyMethodCreationFunc)).OrderBy(o => o.Order)
                        .ThenBy(o => o.DisplayName).ToList();

                    return subNode;
                });

            // ToList materializes the lazy Select once. Without it, the loop below would set
            // ChildNodes on objects that a later enumeration would build again from scratch.
            var containers = typeContainers.OrderBy(container => container.DisplayName).ToList();

            // The recursion depth follows the depth of type nesting, and each container's children
            // are built before the filter below runs.
            foreach (AssemblyApiTreeNode container in containers)
                container.ChildNodes = GetSubContainers(container.OriginType, container, predicate, nestedTypeBindingFlags, assemblyMethodCreationFunc).ToList<ApiTreeNode>();


            // Sub containers are kept only when HasOperations() is true for them, checked after
            // their own ChildNodes are assigned.
            return containers.Where(sub => sub.HasOperations()).ToList();
        }

        /// <summary>
        /// The request is ignored; every call returns the same list built by the constructor.
        /// </summary>
        public GetRootNodesResponse GetRootNodes(GetRootNodesRequest request)
            => new GetRootNodesResponse { ApiTreeNodes = this.nodes };


        public GetChildNodesResponse GetChildNodes(GetChildNodesRequest request)
            => new GetChildNodesResponse { ApiTreeNodes = request.ApiTreeNode.ChildNodes };


        public GetOperationsResponse GetOperations(GetOperationsRequest request)
            => new GetOperationsResponse { Operations = request.ApiTreeNode.Operations };


        /// <summary>
        /// Inputs come first and outputs follow. Union drops duplicates using the default equality
        /// of MethodParameterDescription.
        /// </summary>
        public GetParametersResponse GetParameters(GetParametersRequest request)
            => new GetParametersResponse { Parameters = new List<MethodParameterDescription>(request.Operation.Inputs.Union<MethodParameterDescription>(request.Operation.Outputs)) };


        /// <summary>
        /// Each enumeration yields the two description types that the operations of this service
        /// are built from.
        /// </summary>
        public IEnumerable<Type> ContractTypes
        {
            get
            {
                yield return typeof(AssemblyMethodDescription);
                yield return typeof(OperationDescription);
            }
        }
    }
}

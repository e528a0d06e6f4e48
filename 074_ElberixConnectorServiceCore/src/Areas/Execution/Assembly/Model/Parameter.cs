/*
 * Base for operation parameters: identity, variable kind, nested parameters, and a .NET type
 * resolved from an assembly-qualified name.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Service.Core.Areas.Execution.Assembly.Model
{
    public class Parameter
    {
        public Guid Id { get; set; } 
        public string Name { get; set; }

        public VariableType VariableType { get; set; }

        /// <summary>
        /// Tries Type.GetType on the name, then again through the resolver hooks, and falls back to
        /// object, so the result is never null.
        /// </summary>
        protected static Type ResolveType(string assemblyQualifiedName)
        {
            var type = Type.GetType(assemblyQualifiedName, false);
            if(type == null)
            {
                type = Type.GetType(assemblyQualifiedName, AssemblyResolver, ResolveInThisAssembly, false);
            }
            if (type == null)
            {
                type = typeof(object);
            }

            return type;
        }

        public string DotNetTypeName { get; set; }

        public bool TypeMustBeResolved { get; set; }

        public List<Parameter> ComplexContents { get; set; }

        public Type DotNetType { get; set; } = typeof(object);

        private static System.Reflection.Assembly AssemblyResolver(System.Reflection.AssemblyName assemblyName) => null;
        /// <summary>
        /// Tries the bare type name first, then the name qualified with the full name of the
        /// assembly passed in, if there is one.
        /// </summary>
        private static Type ResolveInThisAssembly(System.Reflection.Assembly assemblyName, string typeName, bool caseSensitive) => Type.GetType(typeName, false) ?? (assemblyName == null ? null : Type.GetType($"{typeName}, {assemblyName.FullName}", false));
    }
}

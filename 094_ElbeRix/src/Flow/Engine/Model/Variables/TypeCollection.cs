using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Validation;
using ElbeRix.Framework.Core.Expansion;
using ElbeRix.Framework.Util;
using ElbeRix.Framework.Util.Resources;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    /// <summary>
    /// Represents a collection of types
    /// </summary>
    /// <remarks>
    /// This type can be used to get the type of a variable. The variable will then "own" the type and have copy of it.
    /// For example, the replace input variables and output select variables of a workflow are taken from the script and
    /// each have a deep copy of the corresponding type, eg a table type.
    /// </remarks>
    public class TypeCollection : ITypeSpace
    {
        /// <summary>
        /// Maps each type name to its contents; Add throws on a duplicate name.
        /// </summary>
        private readonly Dictionary<string, IComplexContents> _types = new Dictionary<string, IComplexContents>();
        /// <summary>
        /// May be null; in that case lookups use only the local types.
        /// </summary>
        private readonly IExpressionScope _outerScope;

        public TypeCollection()
            : this(null)
        {
        }

        public IEnumerable<TypeValue> ToTypeValues()
        {
            // Each value wraps the type name and this collection rather than the stored contents.
            return _types.Select(t => new TypeValue(t.Key, new DerivedComplexContents(this, t.Key)));
        }

        /// <summary>
        /// Creates a type collection from a given set of variables, by taking their complex contents and adding them to a new type collection.
        /// </summary>
        /// <remarks>The complex contents are not cloned first</remarks>
        public static TypeCollection FromVariables(IEnumerable<ComplexVariable> variables)
        {
            // The collection has no outer scope, and a duplicate variable name throws.
            var col = new TypeCollection();
            foreach (var v in variables)
                col.Add(v.Name, v.ComplexContents);
            return col;
        }

        public TypeCollection(IExpressionScope outerScopeOrNull)
        {
            _outerScope = outerScopeOrNull;
        }

        /// <summary>  
        /// Adds a type to the collection.  
        /// </summary>  
        public void Add(RecordVariable type)
        {
            _types.Add(type.Name, type.ComplexContents);
        }

        /// <summary>  
        /// Adds a type to the collection.  
        /// </summary>  
        public void Add(string name, IComplexContents contents)
        {
            _types.Add(name, contents);
        }

        public IEnumerable<string> AllTypeNames { get { return _types.Keys; } }

        /// <summary>  
        /// Indicates whether the specified type is in the collection.  
        /// </summary>  
        public bool ContainsType(string name)
        {
            // Local types are checked first; with no outer scope the result is false rather than a
            // null dereference.
            return _types.ContainsKey(name) || _outerScope.Return(s => s.HasVariable<TypeValue>(name), false);
        }

        /// <summary>  
        /// Gets the specified type from the collection.  
        /// </summary>  
        public IComplexContents ResolveType(string name)
        {
            // Local types shadow any type of the same name in the outer scope.
            if (_types.ContainsKey(name))
                return _types[name];

            TypeValue result = null;
            if (_outerScope != null && _outerScope.TryResolveVariable(name, out result))
                return result.ComplexContents;

            // Reached only when neither the local types nor the outer scope know the name.
            throw new KeyNotFoundException("The type " + name + " could not be resolved.");
        }
    }
}

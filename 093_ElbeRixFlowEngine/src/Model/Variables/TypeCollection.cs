/*
 * Registers named record types by their complex contents and resolves a name first locally, then
 * through an optional outer expression scope, so a local type hides an outer one of the same name.
 * Registering a name twice throws from Dictionary.Add. Resolving an unknown name throws
 * KeyNotFoundException, so ContainsType, which consults the outer scope the same way, is the
 * non-throwing check.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    public class TypeCollection : ITypeSpace
    {
        private readonly IExpressionScope _outerScope;
        public TypeCollection() : this(null) { }
        public TypeCollection(IExpressionScope outerScopeOrNull)
        {
            _outerScope = outerScopeOrNull;
        }

        /// <summary>
        /// Keys the record's contents by the variable's Name.
        /// </summary>
        public void Add(RecordVariable type)
        {
            _types.Add(type.Name, type.ComplexContents);
        }

        public void Add(string name, IComplexContents contents)
        {
            _types.Add(name, contents);
        }

        public IEnumerable<string> AllTypeNames => this._types.Keys;

        public IComplexContents ResolveType(string name)
        {
            if (this._types.TryGetValue(name, out IComplexContents type))
            {
                return type;
            }

            if (_outerScope != null && _outerScope.ResolveType(name).TryGetValue(out var outer))
            {
                return outer.ComplexContents;
            }

            throw new KeyNotFoundException($"The type {name} could not be resolved.");
        }

        public bool ContainsType(string name) => this._types.ContainsKey(name) || (_outerScope?.ResolveType(name).IsSome() ?? false);

        private readonly Dictionary<string, IComplexContents> _types = new Dictionary<string, IComplexContents>();
    }
}

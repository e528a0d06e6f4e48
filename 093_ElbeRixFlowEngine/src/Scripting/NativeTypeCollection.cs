/*
 * Keyed store of named types that subclasses fill through Register; registering a name again
 * replaces the earlier entry, and ResolveType throws KeyNotFoundException for an unknown name.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Scripting
{
    public abstract class NativeTypeCollection : ITypeSpace
    {
        readonly Dictionary<string, TypeValue> _types = new Dictionary<string, TypeValue>();

        public NativeTypeCollection()
        {
        }

        protected void Register(string name, IComplexContents contents)
        {
            _types[name] = new TypeValue(name, contents);
        }

        public TypeValue GetIndirectTypeValue(string name)
        {
            // Builds a type that resolves through this collection by name, without checking that
            // the name is registered.
            return new TypeValue(name, new DerivedComplexContents(this, name));
        }

        public bool ContainsType(string name)
        {
            return _types.ContainsKey(name);
        }

        public IComplexContents ResolveType(string name)
        {
            return _types[name].ComplexContents;
        }

        public IEnumerable<string> AllTypeNames => _types.Keys;
    }
}

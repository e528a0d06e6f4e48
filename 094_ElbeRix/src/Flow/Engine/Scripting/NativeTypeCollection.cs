/*
 * Base for type spaces whose types are registered in code by subclasses. Register stores a named
 * TypeValue, and ContainsType, ResolveType and AllTypeNames read those entries back by name.
 */
using System.Collections;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using ElbeRix.Flow.Engine.Scripting.Core;

namespace ElbeRix.Flow.Engine.Scripting
{
    public abstract class NativeTypeCollection : ITypeSpace
    {
        private readonly Dictionary<string, TypeValue> _types = new Dictionary<string, TypeValue>();

        public NativeTypeCollection()
        {
        }

        protected void Register(string name, IComplexContents contents)
        {
            // Registering a name again replaces the earlier type instead of throwing.
            _types[name] = new TypeValue(name, contents);
        }

        public TypeValue GetIndirectTypeValue(string name)
        {
            // Builds a value that refers back to this collection by name, without looking the name
            // up here.
            return new TypeValue(name, new DerivedComplexContents(this, name));
        }

        public bool ContainsType(string name)
        {
            return _types.ContainsKey(name);
        }

        public IComplexContents ResolveType(string name)
        {
            // Throws KeyNotFoundException for an unregistered name, so call ContainsType first.
            return _types[name].ComplexContents;
        }

        public IEnumerable<string> AllTypeNames { get { return _types.Keys; } }
    }
}

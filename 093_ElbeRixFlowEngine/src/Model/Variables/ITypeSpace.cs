/*
 * Set of named types: test a name, resolve it to its IComplexContents, or list all names.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    public interface ITypeSpace
    {
        bool ContainsType(string name);
        IComplexContents ResolveType(string name);
        IEnumerable<string> AllTypeNames { get; }
    }
}

/*
 * Resolves complex types by name and lists every type name it contains.
 */
using System.Collections;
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

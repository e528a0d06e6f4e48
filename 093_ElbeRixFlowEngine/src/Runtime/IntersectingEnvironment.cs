/*
 * Restricts another environment to a fixed set of names. Get asks the inner environment only for
 * names in the set, and KnownNames lists only the set members the inner environment resolves.
 */
using System.Collections.Generic;
using System.Linq;
using Engine.Scripting2;

namespace ElbeRix.Flow.Engine.Runtime;

public class IntersectingEnvironment<T> : IEnvironment<T>
{
    private readonly IEnvironment<T> _inner;
    private readonly IReadOnlySet<string> _namesToInclude;
    public IntersectingEnvironment(IEnvironment<T> inner, IReadOnlySet<string> namesToInclude)
    {
        _inner = inner;
        _namesToInclude = namesToInclude;
    }

    public Maybe<T> Get(string name)
    {
        // A name outside the set returns default(Maybe<T>), and the inner environment is never
        // asked for it.
        if (!_namesToInclude.Contains(name))
            return default;

        return _inner.Get(name);
    }

    public IEnumerable<string> KnownNames()
    {
        return _namesToInclude.Where(name => _inner.Get(name).IsSome);
    }
}

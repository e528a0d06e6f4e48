/*
 * Internal IValue that also lists the values reachable from it by dot access.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Scripting
{
    internal interface IDesigntimeValue : IValue
    {
        IEnumerable<IDesigntimeValue> DotMembers { get; }
    }
}

/*
 * Internal IValue used at design time that can list its dot-accessible members.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Scripting
{
    internal interface IDesigntimeValue : IValue
    {
        IEnumerable<IDesigntimeValue> DotMembers { get; }
    }
}

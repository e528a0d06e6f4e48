/*
 * Internal generic IValue that lists its type argument names and yields a specialized value from
 * TypeValue arguments.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting
{
    internal interface ISpecializableValue : IValue
    {
        IEnumerable<string> GenericTypeArgumentNames { get; }
        IValue Specialize(IEnumerable<TypeValue> typeValues);
    }
}

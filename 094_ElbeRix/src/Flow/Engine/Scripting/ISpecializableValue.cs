/*
 * Internal value that names its generic type arguments and produces a specialized value from the
 * given type values.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Scripting
{
    internal interface ISpecializableValue : IValue
    {
        IEnumerable<string> GenericTypeArgumentNames { get; }
        IValue Specialize(IEnumerable<TypeValue> typeValues);
    }
}

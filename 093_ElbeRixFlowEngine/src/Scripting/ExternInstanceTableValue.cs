/*
 * Defines a value whose iteration defers to the base implementation and whose
 * unsupported-operation hook throws NotSupportedException itself.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Scripting
{
    internal class ExternInstanceTableValue<TInstance> : ValueBase
    {
        public override System.Threading.Tasks.ValueTask<IEnumerable<IValue>> Iterate()
        {
            return base.Iterate();
        }

        protected override System.Exception GetNonSupportedOperationException(string name)
        {
            throw new System.NotSupportedException();
        }
    }
}

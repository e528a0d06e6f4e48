/*
 * A value type, generic over an instance type, that adds little of its own: its iteration defers
 * to the ValueBase implementation.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Scripting
{
    internal class ExternInstanceTableValue<TInstance> : ValueBase
    {
        public override System.Collections.Generic.IEnumerable<IValue> Iterate()
        {
            return base.Iterate();
        }



        protected override Exception GetNonSupportedOperationException(string name)
        {
            throw new NotImplementedException();
        }

    }
}

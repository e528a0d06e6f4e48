/*
 * Native function whose body is a delegate: the signature goes to the base class, and Execute
 * passes the named argument dictionary straight to the delegate and returns its result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Scripting
{
    public class FuncNativeFunctionValue : NativeFunctionValue
    {
        private readonly Func<IReadOnlyDictionary<string, IValue>, ValueTask<IValue>> _func;

        public FuncNativeFunctionValue(string signature, Func<IReadOnlyDictionary<string, IValue>, ValueTask<IValue>> func) : base(signature)
        {
            _func = func;
        }

        protected override ValueTask<IValue> Execute(IReadOnlyDictionary<string, IValue> args) => _func(args);
    }
}

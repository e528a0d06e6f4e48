/*
 * Wraps a host function as a script function value. The public constructor builds an unbound
 * prototype whose instance is the type's default value. WithInstance returns a new value that
 * shares the signature and delegate but is bound to one instance. Execute passes that instance and
 * the named arguments to the delegate and wraps the result synchronously.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Scripting
{
    internal class ExternTypeFunctionValue<TInstance> : NativeFunctionValue
    {
        private readonly Func<TInstance, IReadOnlyDictionary<string, IValue>, IValue> _action;
        private readonly TInstance _instance;

        public ExternTypeFunctionValue(string signature, Func<TInstance, IReadOnlyDictionary<string, IValue>, IValue> action)
            : base(signature)
        {
            _action = action;
        }

        private ExternTypeFunctionValue(ExternTypeFunctionValue<TInstance> prototype, TInstance instance)
            : base(prototype.Signature as ParsedFunctionSignature)
        {
            _instance = instance;
            _action = prototype._action;
        }

        public ExternTypeFunctionValue<TInstance> WithInstance(TInstance instance)
        {
            return new ExternTypeFunctionValue<TInstance>(this, instance);
        }

        protected override ValueTask<IValue> Execute(IReadOnlyDictionary<string, IValue> args)
        {
            return new ValueTask<IValue>(_action(_instance, args));
        }
    }
}

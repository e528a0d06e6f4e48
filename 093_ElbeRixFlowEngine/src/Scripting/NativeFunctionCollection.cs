/*
 * Keeps named native functions in a dictionary and exposes them by name, or copies them all into a
 * scope with AddToScope. The trinket-typed Register overloads feed the IValue-level one: a
 * synchronous delegate is wrapped in a completed ValueTask, its arguments are unwrapped to
 * trinkets, and its result is rewrapped as an IValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Scripting
{
    public class NativeFunctionCollection : IFunctionMap
    {
        /// <summary>
        /// Every Register overload calls Dictionary.Add, so registering a name twice throws
        /// ArgumentException. GetFunction on an unknown name throws KeyNotFoundException, so check
        /// ContainsFunction first.
        /// </summary>
        private Dictionary<string, NativeFunctionValue> _functions = new Dictionary<string, NativeFunctionValue>();

        public IEnumerable<string> AllFunctionNames
        {
            get { return _functions.Keys; }
        }

        public void Register(string name, string signature, Func<IReadOnlyDictionary<string, Trinket>, Trinket> execute)
        {
            Register(name, signature, args => new ValueTask<Trinket>(execute(args)));
        }

        public void Register(string name, string signature, Func<IReadOnlyDictionary<string, Trinket>, ValueTask<Trinket>> execute)
        {
            // Arguments that are not TrinketValueObject are left out of the dictionary passed to
            // execute rather than rejected, and the returned trinket is wrapped again with
            // ToIValue.
            _functions.Add(
                name, new FuncNativeFunctionValue(signature,
                    (async args => (await execute(args.Where(p => p.Value.IsTrinket())
                                            .ToDictionary(p => p.Key, p => p.Value.AsTrinket().Trinket))).ToIValue())));
        }

        public void Register(string name, string signature, Func<IReadOnlyDictionary<string, IValue>, ValueTask<IValue>> execute)
        {
            _functions.Add(name, new FuncNativeFunctionValue(signature, execute));
        }

        public void AddToScope(IMutableScope scope)
        {
            foreach (var function in _functions)
                scope.AddVariable(function.Key, function.Value);
        }

        public FunctionValue GetFunction(string name)
        {
            return _functions[name];
        }

        public bool ContainsFunction(string name)
        {
            return _functions.ContainsKey(name);
        }
    }
}

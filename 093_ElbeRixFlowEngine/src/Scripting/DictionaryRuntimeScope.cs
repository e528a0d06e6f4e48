using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// Defines a runtime scope that uses a dictionary to resolve variables.
    /// </summary>
    internal class DictionaryRuntimeScope : ChainedExpressionScope
    {
        private readonly IReadOnlyDictionary<string, IValue> _dictionary;

        private Runtime.RuntimeFunctions _functions;

        /// <summary>
        /// Initializes a new instance of a dictionary-based runtime scope.
        /// </summary>
        /// <param name="dictionary">The dictionary to use for resolving variables.</param>
        /// <param name="outer">The outer scope to use for variables not found in the dictionary.</param>
        public DictionaryRuntimeScope(IReadOnlyDictionary<string, IValue> dictionary, IExpressionScope outer) : base(outer)
        {
            // Holds the dictionary by reference, so later changes to it are visible.
            _dictionary = dictionary;
        }

        /// <summary>
        /// Gets a value indicating that this scope is runtime.
        /// </summary>
        public override bool IsRuntime => true;

        /// <summary>
        /// Creates a function library to use for executing functions in the context of this
        /// scope.
        /// </summary>
        /// <returns>A runtime libraryy.</returns>
        public override IFunctionLibrary CreateFunctionLibrary() => _functions ?? (_functions = new Runtime.RuntimeFunctions(this, Runtime.TrinketLiteralAdapter.Instance));

        protected override bool HasVariableOnThisLevel(string symbol) => _dictionary.ContainsKey(symbol);

        protected override ElbeRix.Framework.Util.IMaybe<TypeValue> ResolveTypeOnThisLevel(string typeName)
        {
            if (_dictionary.TryGetValue(typeName, out var value) && value is TypeValue type)
            {
                return type.ToSome();
            }

            return ElbeRix.Framework.Util.Actually.No<TypeValue>();
        }

        protected override ValueTask<IValue> ResolveVariableOnThisLevel(string symbol)
        {
            return new ValueTask<IValue>(_dictionary[symbol]);
        }
    }
}

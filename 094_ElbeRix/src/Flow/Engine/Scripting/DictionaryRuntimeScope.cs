using System.Collections.Generic;

using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// A scope based on a dictionary.
    /// </summary>
    class DictionaryRuntimeScope : ChainedExpressionScope
    {
        /// <summary>
        /// The dictionary passed in is kept as it is, so changes the caller makes to it are seen by
        /// later lookups.
        /// </summary>
        private readonly IDictionary<string, IValue> _dictionary;

        /// <summary>
        /// Creates a new dictionary scope.
        /// </summary>
        /// <param name="dictionary">the variables in the scope</param>
        /// <param name="outer">the parent scope</param>
        public DictionaryRuntimeScope(IDictionary<string, IValue> dictionary, IExpressionScope outer)
            : base(outer)
        {
            this._dictionary = dictionary;
        }

        /// <summary>
        /// Gets a function library provider that can transform the current scope into a set of functions.
        /// </summary>
        /// <returns>the provider</returns>
        public override IFunctionLibrary CreateFunctionLibrary()
        {
            // Functions resolved at run time see this scope's variables through RuntimeFunctions.
            return new ElbeRix.Flow.Engine.Scripting.Runtime.RuntimeFunctions(this, new ElbeRix.Flow.Engine.Scripting.Runtime.TrinketLiteralAdapter());
        }

        /// <summary>
        /// Checks whether or not a symbol exists on <i>this</i> level.
        /// </summary>
        /// <param name="symbol">the symbol</param>
        /// <returns>whether it exists</returns>
        protected override bool HasVariableOnThisLevel(string symbol)
        {
            return _dictionary.ContainsKey(symbol);
        }

        /// <summary>
        /// Resolves a variable that is known to exist on this level.
        /// </summary>
        /// <param name="symbol">the symbol to resolve</param>
        /// <returns>the resulting comparison value</returns>
        protected override IValue ResolveVariableOnThisLevel(string symbol)
        {
            // The base class calls this only after HasVariableOnThisLevel returns true; otherwise
            // the indexer would throw KeyNotFoundException.
            return _dictionary[symbol];
        }

        /// <summary>
        /// Gets a flag indicating if this expression scope is run-time. Run-time scopes can be used for normalization of expressions.
        /// </summary>
        public override bool IsRuntime
        {
            get
            {
                // Returning true marks this scope as runtime, so it can be used for normalizing
                // expressions.
                return true;
            }
        }
    }
}

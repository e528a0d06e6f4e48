using System.Collections.Generic;

using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// Implements an expression scope using a dictionary as backing store.
    /// </summary>
    class DictionaryExpressionScope : ChainedExpressionScope, IMutableScope
    {
        private readonly Dictionary<string, IValue> _dict;

        /// <summary>
        /// Creates a new empty dictionary scope.
        /// </summary>
        /// <param name="parent">the parent scope</param>
        public DictionaryExpressionScope(IExpressionScope parent)
            : this(new Dictionary<string, IValue>(), parent)
        {
        }

        /// <summary>
        /// Creates a new dictionary scope.
        /// </summary>
        /// <param name="dict">the underlying dictionary</param>
        /// <param name="parent">the parent scope</param>
        public DictionaryExpressionScope(IDictionary<string, IValue> dict, IExpressionScope parent)
            : base(parent)
        {
            // The incoming entries are copied, so AddVariable never changes the caller's
            // dictionary and later changes to it are not seen here.
            this._dict = new Dictionary<string, IValue>(dict);
        }

        /// <summary>
        /// Adds a variable to this scope.
        /// </summary>
        /// <param name="name">the variable name</param>
        /// <param name="value">the variable value</param>
        public void AddVariable(string name, IValue value)
        {
            // The indexer overwrites an existing name instead of throwing on a duplicate; this
            // shadows any variable of the same name in outer scopes.
            this._dict[name] = value;
        }

        /// <summary>
        /// Checks whether or not a symbol exists on <i>this</i> level.
        /// </summary>
        /// <param name="symbol">the symbol</param>
        /// <returns>whether it exists</returns>
        protected override bool HasVariableOnThisLevel(string symbol)
        {
            return this._dict.ContainsKey(symbol);
        }

        /// <summary>
        /// Resolves a variable that is known to exist on this level.
        /// </summary>
        /// <param name="symbol">the symbol to resolve</param>
        /// <returns>the resulting comparison value</returns>
        protected override IValue ResolveVariableOnThisLevel(string symbol)
        {
            // This is called only after HasVariableOnThisLevel returns true; otherwise the indexer
            // throws KeyNotFoundException.
            return this._dict[symbol];
        }
    }
}

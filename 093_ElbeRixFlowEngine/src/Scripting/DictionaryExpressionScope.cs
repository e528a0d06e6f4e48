using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// An expression scque that uses a <see cref="Dictionary{TKey, TValue}"/> for
    /// storing the variables.
    /// </summary>
    internal class DictionaryExpressionScope : ChainedExpressionScope, IMutableScope
    {
        private readonly Dictionary<string, IValue> _dict;

        /// <summary>
        /// Initializes a new instance of an empty dictionary expression scope.
        /// </summary>
        /// <param name="parent">The optional parent scope.</param>
        public DictionaryExpressionScope(IExpressionScope parent) : this(new Dictionary<string, IValue>(), parent)
        {
        }

        /// <summary>
        /// Initializes a new instance of a dictionary expression scope that copies the
        /// values from a dictionary.
        /// </summary>
        /// <param name="dict">The dictionary that contains the symbols and values.</param>
        /// <param name="parent">The optional parent scope.</param>
        public DictionaryExpressionScope(IDictionary<string, IValue> dict, IExpressionScope parent) : base(parent)
        {
            // Copies the entries, so later changes to the passed dictionary are not seen by this
            // scope.
            _dict = new Dictionary<string, IValue>(dict);
        }

        /// <summary>
        /// Adds a variable to the expression scope.
        /// </summary>
        /// <param name="name">The name of the variable.</param>
        /// <param name="value">The value part of the variable.</param>
        public void AddVariable(string name, IValue value)
        {
            // Overwrites an existing value with the same name instead of throwing.
            _dict[name] = value;
        }

        /// <summary>
        /// Checks whether this scope has a variable with the given name.
        /// </summary>
        /// <param name="symbol">The variable to check.</param>
        /// <returns>True if the variable exists, otherwise false.</returns>
        protected override bool HasVariableOnThisLevel(string symbol) => _dict.ContainsKey(symbol);

        /// <summary>
        /// Resolves a variable by its name.
        /// </summary>
        /// <param name="symbol">The variable to resolve.</param>
        /// <returns>The value of the variable.</returns>
        protected override ValueTask<IValue> ResolveVariableOnThisLevel(string symbol)
        {
            // Only reached after the presence check, so the indexer does not throw for symbols
            // that are missing.
            return new ValueTask<IValue>(_dict[symbol]);
        }

        /// <summary>
        /// Resolves a user type on this scope level.
        /// </summary>
        /// <param name="typeName">The name of the type to resolve.</param>
        /// <returns>Some maybe monad containing the type, if found, or none otherwise.</returns>
        protected override IMaybe<TypeValue> ResolveTypeOnThisLevel(string typeName)
        {
            // A variable with the name that is not a type value resolves to none, letting the
            // parent chain continue the type search.
            return _dict.GetOrNone(typeName)
                .Where(v => v is TypeValue)
                .Select(v => v as TypeValue);
        }
    }
}

using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// An expression scope that forwards resolution to an inner scope and counts
    /// the number of resolves.
    /// </summary>
    internal class CountingExpressionScope : ChainedExpressionScope
    {
        private readonly IExpressionScope _inner;

        /// <summary>
        /// Creates a new instance of the forwarding scope with an inner scope 
        /// that forwards all calls to.
        /// </summary>
        /// <param name="inner">The inner scope that all calls are forwarded to.</param>
        /// <param name="outer">The outer scope used for symbols the inner scope doesn't have.</param>
        public CountingExpressionScope(IExpressionScope inner, IExpressionScope outer) : base(outer)
        {
            _inner = inner;
        }

        /// <summary>
        /// Gets the number of times the resolve function has been invoked.
        /// </summary>
        public int NumberOfResolves { get; private set; }

        /// <summary>
        /// Presence checks are not counted, only actual resolves.
        /// </summary>
        protected override bool HasVariableOnThisLevel(string symbol)
        {
            return _inner.HasVariable(symbol);
        }

        protected override IMaybe<TypeValue> ResolveTypeOnThisLevel(string typeName)
        {
            var result = _inner.ResolveType(typeName);

            // Counted after the inner lookup, whether or not it found anything.
            NumberOfResolves++;

            return result;
        }

        protected override async ValueTask<IValue> ResolveVariableOnThisLevel(string symbol)
        {
            var result = await _inner.ResolveVariable(symbol);

            NumberOfResolves++;

            return result;
        }
    }
}

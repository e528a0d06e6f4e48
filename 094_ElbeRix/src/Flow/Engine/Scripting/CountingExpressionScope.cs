// Ignore Spelling: inner

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// Variable lookups on this level are answered by the inner scope, and the outer scope is
    /// passed to the base class.
    /// </summary>
    internal class CountingExpressionScope : ChainedExpressionScope
    {
        private readonly IExpressionScope _inner;

        public CountingExpressionScope(IExpressionScope inner, IExpressionScope outer)
            : base(outer)
        {
            _inner = inner;
        }

        public int NumberOfResolves { get; private set; }

        protected override bool HasVariableOnThisLevel(string symbol)
        {
            return _inner.HasVariable(symbol);
        }

        protected override IValue ResolveVariableOnThisLevel(string symbol)
        {
            var value = _inner.ResolveVariable(symbol);
            // The count rises only after ResolveVariable returns, so a lookup that throws is not
            // counted, and HasVariable checks never count.
            NumberOfResolves++;
            return value;
        }
    }
}

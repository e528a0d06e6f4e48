/*
 * Exposes the type names of an ITypeSpace as variables on one level of a chained expression scope.
 * A symbol counts as present here only when the type space contains that type.
 */
namespace ElbeRix.Flow.Engine.Scripting.Runtime
{
    using ElbeRix.Flow.Engine.Model.Variables;

    internal class TypeSpaceScope : ChainedExpressionScope
    {
        private readonly ITypeSpace _typeSpace;

        public TypeSpaceScope(ITypeSpace typeSpace, IExpressionScope parent)
            : base(parent)
        {
            _typeSpace = typeSpace;
        }

        protected override bool HasVariableOnThisLevel(string symbol)
        {
            return _typeSpace.ContainsType(symbol);
        }

        protected override IValue ResolveVariableOnThisLevel(string symbol)
        {
            // Builds a new TypeValue on every lookup, with contents derived from the type space
            // under the same symbol. Nothing is cached.
            return new TypeValue(symbol, new DerivedComplexContents(_typeSpace, symbol));
        }
    }
}

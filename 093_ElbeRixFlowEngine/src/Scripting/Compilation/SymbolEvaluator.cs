/*
 * Implements the evaluation interface for a single named symbol. Evaluation resolves the name
 * through the scope, and translation hands the name to the translator's Symbol method.
 */
namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    using Framework.Util;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Scripting.Translation;

    internal class SymbolEvaluator : ICanBeEvaluated
    {
        private readonly string _symbol;

        public SymbolEvaluator( string symbol )
        {
            this._symbol = symbol;
        }

        public IEnumerable<string> AllSymbols
        {
            get
            {
                // Reports exactly one symbol, its own, which is what a scope snapshot resolves for
                // it.
                yield return this._symbol;
            }
        }

        public bool IsEmpty => false;

        public Task<bool> CanTranslate<T>( IExpressionTranslator<T> translator, IExpressionScope scope )
        {
            // Returns true regardless of translator or scope.
            return Task.FromResult( true );
        }

        public ValueTask<IValue> Evaluate( IExpressionScope scope, ILiteralAdapter adapter )
        {
            return scope.ResolveVariable( this._symbol );
        }

        public ValueTask<T> Translate<T>( IExpressionTranslator<T> translator, IExpressionScope scope )
        {
            return new ValueTask<T>( translator.Symbol( this._symbol ) );
        }
    }
}

/*
 * Builds a fixed snapshot of the variable values that an evaluator reads.
 */
namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    using Framework.Extensions;
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    internal static class ICanBeEvaluatedExtensions
    {
        public static async ValueTask<IExpressionScope> FreezeScope( this ICanBeEvaluated evaluator, IExpressionScope expressionScope )
        {
            // Distinct prevents duplicate dictionary keys, and symbols the scope does not define
            // are skipped. The original scope is passed along with the resolved values.
            return new DictionaryRuntimeScope(
                ( await evaluator.AllSymbols.Distinct().Where( expressionScope.HasVariable )
                    .ToDictionaryAsyncValue( v => v, v => expressionScope.ResolveVariable( v ) ) ),
                expressionScope );
        }
    }
}

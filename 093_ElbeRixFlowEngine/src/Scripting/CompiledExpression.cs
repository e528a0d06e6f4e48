/*
 * Wraps a compiled expression tree so it can be evaluated against a scope and queried for its
 * symbol names. Evaluate awaits the root node and throws a SyntaxException when the result is a
 * nil comparison value. FindAllSymbolNames collects the node's symbols into a set on its first
 * call and reuses that set afterwards.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// Represents a compiled expression that can be evaluated.
    /// </summary>
    public class CompiledExpression
    {
        /// <summary>
        /// Null until FindAllSymbolNames first runs. Repeated symbol names collapse into one entry.
        /// </summary>
        private HashSet<string> _cachedAllSymbolNames = null;

        public async ValueTask<IValue> Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            var result = await ExpressionNode.Evaluate(scope, adapter);

            switch (result)
            {
                case NilComparisonValue _:
                    throw new SyntaxException("The expression cannot return nil.");

                default:
                    return result;
            }
        }

        internal IEnumerable<string> FindAllSymbolNames()
        {
            return _cachedAllSymbolNames ?? (_cachedAllSymbolNames = ExpressionNode.AllSymbols.ToHashSet());
        }

        internal CompiledExpression(ExpressionNode expressionNode)
        {
            // A null node is rejected here, so Evaluate and FindAllSymbolNames can dereference it
            // without checks.
            ExpressionNode = expressionNode ?? throw new System.ArgumentNullException(nameof(expressionNode));
        }

        internal ExpressionNode ExpressionNode { get; private set; }
    }
}

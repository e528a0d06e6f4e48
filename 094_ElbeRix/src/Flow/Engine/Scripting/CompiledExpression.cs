using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// Represents a compiled expression that can be evaluated against an <see cref="IExpressionScope"/>.
    /// </summary>
    public class CompiledExpression
    {
        /// <summary>
        /// Evaluates the expression within the given scope and using the provided literal adapter.
        /// </summary>
        /// <param name="scope">An <see cref="IExpressionScope"/> with variables and functions.</param>
        /// <param name="adapter">An <see cref="ILiteralAdapter"/> that is used to create new values if needed.</param>
        /// <returns>
        /// The resulting <see cref="IValue"/>.
        /// </returns>
        /// <exception cref="SyntaxException">The expression returned nil.</exception>
        public IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            // Evaluated fresh on every call; nothing is cached between scopes.
            var result = ExpressionNode.Evaluate(scope, adapter);

            // A bare nil is only meaningful inside comparisons, so it is refused as the final
            // result.
            if (result is NilComparisonValue) throw new SyntaxException("The expression cannot return nil.");
            
            return result;
        }

		internal IEnumerable<string> FindAllSymbolNames()
		{
			// Taken from the parsed tree without evaluating, so no scope is needed.
			return ExpressionNode.AllSymbols;
		}

        internal CompiledExpression(ExpressionNode expressionNode)
        {
            // Refused here so Evaluate never has to check for a missing tree.
            if (expressionNode == null) throw new System.ArgumentNullException("expressionNode");

            this.ExpressionNode = expressionNode;
        }

        internal ExpressionNode ExpressionNode { get; private set; }
    }
}

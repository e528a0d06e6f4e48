/*
 * A parenthesized expression. Evaluation and node discovery pass straight through to the inner
 * expression, because grouping does not change a value. Translation wraps the inner result in the
 * translator's Parenthesized form, so the grouping survives in the output.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    internal class ParanthesizedExpressionNode : OperandNode
    {
        public ExpressionNode ExpressionNode { get; set; }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)            
        {
            return this.ExpressionNode.Evaluate(scope, adapter);
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ElbeRix.Flow.Engine.Scripting.Analysis.ExpressionContext context)
        {
            return this.ExpressionNode.FindAllNodes(context);
        }

        /// <summary>
        /// The inner expression is translated first, and its result is then wrapped.
        /// </summary>
        public override T Translate<T>(Scripting.Translation.IExpressionTranslator<T> translator, Analysis.IExpressionScope scope)
        {
            return translator.Parenthesized(this.ExpressionNode.Translate<T>(translator, scope));
        }

        /// <summary>
        /// Parentheses add no limits of their own, so whether this can be translated depends only
        /// on the inner expression.
        /// </summary>
        public override bool CanTranslate<T>(Scripting.Translation.IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return this.ExpressionNode.CanTranslate<T>(translator, scope);
        }

        public override string Description => "parenthesized expression";
    }
}

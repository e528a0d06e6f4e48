/*
 * Wraps an expression body that is not evaluated when the node is reached. Evaluation returns an
 * ExpressionValue carrying the body node, node discovery defers to the body in the same context,
 * and translation is never possible.
 */
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    internal class LambdaExpressionNode : OperandNode
    {
        public LambdaExpressionNode() { }

        public ExpressionNode ExpressionNode { get; set; }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            // A new ExpressionValue is created on every evaluation; the body runs only when the
            // receiver of the value evaluates it.
            return new ExpressionValue() { Expression = this.ExpressionNode };
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            return ExpressionNode.FindAllNodes(context);
        }

        public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            // Cannot translate
            return false;
        }

        public override string Description
        {
            get { return "lambda expression"; }
        }
    }
}

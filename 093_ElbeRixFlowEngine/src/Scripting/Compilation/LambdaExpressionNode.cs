/*
 * Wraps an expression so that evaluating this node yields an ExpressionValue holding the inner
 * ExpressionNode rather than its value; the scope and adapter are ignored.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    /// <summary>
    /// Denotes an expression that can be extracted (by quoting) without
    /// being evaluated in the current scope.
    /// </summary>
    internal class LambdaExpressionNode : OperandNode
    {
        public LambdaExpressionNode()
        {
        }

        public ExpressionNode ExpressionNode { get; set; }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            // A new wrapper is created on each call, but every wrapper refers to the same
            // ExpressionNode instance.
            return new ExpressionValue
            {
                Expression = ExpressionNode
            };
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // The search still descends into the quoted expression, in the same context, so its
            // nodes are found even though evaluation never visits them.
            return ExpressionNode.FindAllNodes(context);
        }

        public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return false;
        }

        #region Implementations

        public override string Description
        {
            get { return "lambda expression"; }
        }

        #endregion
    }
}

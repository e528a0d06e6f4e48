/*
 * Evaluates a where clause by evaluating the source operand and then asking the resulting value to
 * filter itself, passing the filter expression, alias, scope and exclude flag. Node discovery
 * visits the filter in a child context derived from the source node. Translators are always
 * refused, so the clause is evaluated inside the engine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    abstract class WhereNodeBase : OperandNode
    {
        public OperandNode SourceExpressionNode { get; set; }
        public ExpressionNode FilterExpressionNode { get; set; }
        public string Alias { get; set; }
        /// <summary>
        /// Passed to Filter unchanged; only this class or derived classes can set it, and it
        /// defaults to false.
        /// </summary>
        protected bool exclude;

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            return SourceExpressionNode.Evaluate(scope, adapter)
                .Filter(FilterExpressionNode, Alias, scope, exclude);
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            return SourceExpressionNode.FindAllNodes(context)
                .Concat(FilterExpressionNode.FindAllNodes(context.ChildContext(SourceExpressionNode)));
        }

        public Boolean Exclude { get { return exclude; } }

        public override string Description { get { return "where clause"; } }

        public override bool CanTranslate<T>(Scripting.Translation.IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return false;
        }
    }
}

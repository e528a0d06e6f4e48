/*
 * Evaluates a table expression and sorts the resulting value by a list of clauses. Each clause
 * pairs an evaluator with a descending flag. The clauses are handed to the value's OrderBy in list
 * order. Translation always reports false.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
    internal class OrderByNode : OperandNode
    {
        public OrderByNode()
        {
            // The list starts empty rather than null, so clauses can be appended right after
            // construction.
            this.OrderClauses = new List<OrderByClause>();
        }

        public OperandNode TableExpressionNode { get; set; } 

        public List<OrderByClause> OrderClauses { get; set; }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            // The clause list is cast to the interface type and passed with the adapter; its order
            // sets the sort priority.
            return this.TableExpressionNode.Evaluate(scope, adapter)
                .OrderBy(this.OrderClauses.Cast<IOrderByClause>(), adapter);
        }

        public override bool CanTranslate<T>(Scripting.Translation.IExpressionTranslator<T> translator, Analysis.IExpressionScope scope)
        {
            return false;
        }

        public override string Description => "order by clause";

        /// <summary>
        /// A single sort key: what to evaluate per item, and whether to reverse its order.
        /// </summary>
        public class OrderByClause : IOrderByClause
        {
            public ICanBeEvaluated Evaluator { get; set; }

            public bool Descending { get; set; }
        }
    }
}

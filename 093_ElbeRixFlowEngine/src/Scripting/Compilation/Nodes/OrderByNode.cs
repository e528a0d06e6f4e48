/*
 * Sorts a table: Evaluate computes the table expression, then passes the clauses, cast to
 * IOrderByClause, to the resulting value's OrderBy together with the adapter, and that value does
 * the ordering. The node is never translatable.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;
using System.Linq;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
    public class OrderByNode : OperandNode
    {
        public OrderByNode()
        {
            this.OrderClauses = new List<OrderByClause>();
        }

        public OperandNode TableExpressionNode { get; set; }

        public List<OrderByClause> OrderClauses { get; set; }

        public override async ValueTask<IValue> Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            var tableValue = await this.TableExpressionNode.Evaluate(scope, adapter);
            return await tableValue.OrderBy(this.OrderClauses.Cast<IOrderByClause>(), adapter);
        }

        public override Task<bool> CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Table nodes are found in the outer context, clause nodes in a child context of the table
        /// expression; a clause whose Evaluator is not an OperandNode contributes nothing.
        /// </summary>
        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            return TableExpressionNode.FindAllNodes(context).Concat(OrderClauses.SelectMany(c =>
            {
                var evaluatorNode = c.Evaluator as OperandNode;
                return evaluatorNode == null ? Enumerable.Empty<ContextualizedNode>() : evaluatorNode.FindAllNodes(context.ChildContext(this.TableExpressionNode));
            }));
        }

        public class OrderByClause : IOrderByClause
        {
            public ICanBeEvaluated Evaluator { get; set; }
            /// <summary>
            /// Defaults to false, so a clause sorts ascending unless this is set.
            /// </summary>
            public bool Descending { get; set; }
        }

        public override string Description
        {
            get { return "order by clause"; }
        }
    }
}

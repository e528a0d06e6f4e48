/*
 * Holds a table expression and a list of ordering clauses, each an expression with a descending
 * flag. Evaluate returns the value of the table expression.
 */
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting.Compilation.Nodes
{
    internal class OrderByNode : OperandNode
    {
        public OrderByNode()
        {
            // The list starts empty so that parsing can add clauses without a null check.
            OrderClauses = new List<OrderByClause>();
        }

        public ExpressionNode TableExpressionNode { get; set; }
        public List<OrderByClause> OrderClauses { get; set; }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            return this.TableExpressionNode.Evaluate(scope, library, adapter);
        }

        public class OrderByClause
        {
            public ExpressionNode Expression { get; set; }
            public bool Descending { get; set; }
        }
    }
}

/*
 * Holds a table expression plus an ordered list of sort clauses, each pairing a key expression
 * with a descending flag. The constructor creates the clause list empty, so code can add clauses
 * without a null check.
 */
using System.Collections.Generic;
using ElbeRix.Workflow.Scripting.Analysis;

namespace ElbeRix.Workflow.Scripting.Compilation.Nodes
{
    internal class OrderByNode : OperandNode
    {
        public OrderByNode()
        {
            OrderClauses = new List<OrderByClause>();
        }

        public ExpressionNode TableExpressionNode { get; set; }
        public List<OrderByClause> OrderClauses { get; set; }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            return TableExpressionNode.Evaluate(scope, library, adapter);
        }

        public class OrderByClause
        {
            public ExpressionNode Expression { get; set; }
            public bool Descending { get; set; }
        }
    }
}

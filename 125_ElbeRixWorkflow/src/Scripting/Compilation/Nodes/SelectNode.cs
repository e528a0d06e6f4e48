/*
 * Holds the selection expressions and the FROM expression of a query. The selection list starts
 * empty and can be filled through the list, but the list itself cannot be replaced from outside.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting.Compilation.Nodes
{
    internal class SelectNode : OperandNode
    {
        public SelectNode()
        {
            SelectionExpressions = new List<ExpressionNode>();
        }

        public IList<ExpressionNode> SelectionExpressions { get; private set; }
        public ExpressionNode FromExpression { get; set; }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            throw new NotSupportedException();
        }
    }
}

/*
 * Calls a function that is itself the result of an expression. The function expression is
 * evaluated and must yield a FunctionValue; otherwise a plain Exception is thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Workflow.Scripting.Analysis;

namespace ElbeRix.Workflow.Scripting.Compilation.Nodes
{
    internal class FunctionCallNode : OperandNode
    {
        public ExpressionNode FunctionExpression { get; set; }
        public List<ExpressionNode> ParameterNodes { get; set; }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            var function = FunctionExpression.Evaluate(scope, library, adapter) as FunctionValue;

            if (function == null)
            {
                throw new Exception("The expression does not return a function");
            }

            // Arguments go to Call as a deferred LINQ sequence, so each one is evaluated only when
            // Call enumerates it, and again on every further enumeration.
            return function.Call(ParameterNodes.Select(n => n.Evaluate(scope, library, adapter)), library, scope, adapter);
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            return FunctionExpression.FindAllNodes(context).Concat(ParameterNodes.SelectMany(p => p.FindAllNodes(context)));
        }
    }
}

/*
 * Calls a function value. The callee expression is evaluated first and must yield a FunctionValue.
 * The parameter nodes are then handed to its Call together with the library, scope and adapter.
 */
using ElbeRix.Workflow.Scripting.Analysis;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Scripting.Compilation.Nodes
{
    internal class FunctionCallNode : OperandNode
    {
        public ExpressionNode FunctionExpression { get; set; }
        public List<ExpressionNode> ParameterNodes { get; set; }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            var function = FunctionExpression.Evaluate(scope, library, adapter) as FunctionValue;
            // Any other result, including null, raises a plain Exception.
            if (function == null)
                throw new Exception("The expression does not return a function");

            // Select is lazy, so the parameter nodes are evaluated only when Call enumerates the
            // sequence, and in the order it does so.
            return function.Call(ParameterNodes.Select(n => n.Evaluate(scope, library, adapter)), library, scope, adapter);
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            return FunctionExpression.FindAllNodes(context)
                .Concat(ParameterNodes.SelectMany(p => p.FindAllNodes(context)));
        }
    }
}

/*
 * Calls a library function by name with arguments built from its parameter expressions. A
 * parameter that evaluates to an ExpressionValue, as a lambda does, is passed on as an unevaluated
 * compiled expression; every other result is passed as a plain value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Workflow.Scripting.Analysis;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    [Obsolete]
    internal class FunctionNode : OperandNode
    {
        public FunctionNode(string functionName)
        {
            FunctionName = functionName;
            ParameterNodes = new List<ExpressionNode>();
        }

        public string FunctionName { get; private set; }

        public List<ExpressionNode> ParameterNodes { get; private set;}

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            var parameters =
                ParameterNodes
                    .Select(n => n.Evaluate(scope, library, adapter))
                    .Select(p => p is ExpressionValue ? (FunctionParameter)new ExpressionParameter(new CompiledExpression((p as ExpressionValue).Expression)) : new ValueParameter(p))
                    .ToList<FunctionParameter>();

            return library.ExecuteFunction(FunctionName, parameters.ToList());
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // The first parameter sets the context for the lambda parameters after it. In f(items,
            // lambda), the lambda body is analyzed in the child context of items, while items and
            // any non-lambda parameter use the outer context. Lambda results come first in the
            // returned sequence.
            if (!ParameterNodes.Any())
            {
                return Enumerable.Empty<ContextualizedNode>();
            }

            var functionNode = ParameterNodes.First();
            var functionContext = context.ChildContext(functionNode);
            var parameterNodes = ParameterNodes.Skip(1).Where(n => n.HasSingleChild<LambdaExpressionNode>()).ToList();

            var childNodes =
                parameterNodes
                    .SelectMany(n => n.FindAllNodes(functionContext));

            var nonExpressionFunctions =
                ParameterNodes
                    .Except(parameterNodes)
                    .SelectMany(n => n.FindAllNodes(context));

            return childNodes.Concat(nonExpressionFunctions);
        }
    }
}

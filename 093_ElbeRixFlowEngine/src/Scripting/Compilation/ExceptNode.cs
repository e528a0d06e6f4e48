/*
 * Implements an except clause by calling the function library's "remove" function with two value
 * parameters: the evaluated source first and the evaluated record second. Both operands are
 * evaluated, source before record, before the call is made. The node cannot be translated, and a
 * search returns both operands' nodes in the same context.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    internal class ExceptNode : OperandNode
    {
        public OperandNode SourceExpressionNode { get; set; }
        public ExpressionNode RecordExpressionNode { get; set; }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            // A new function library is created from the scope on every evaluation.
            return scope.CreateFunctionLibrary().ExecuteFunction("remove", new List<FunctionParameter>{
                new ValueParameter(SourceExpressionNode.Evaluate(scope, adapter)),
                new ValueParameter(RecordExpressionNode.Evaluate(scope, adapter))
                });
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            return SourceExpressionNode.FindAllNodes(context).Concat(RecordExpressionNode.FindAllNodes(context));
        }

        public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return false;
        }

        public override string Description
        {
            get { return "except clause"; }
        }
    }
}

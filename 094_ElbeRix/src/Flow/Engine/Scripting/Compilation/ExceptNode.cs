/*
 * Represents an EXCEPT clause. It has no logic of its own: it evaluates its source and record
 * operands and passes both values, source first, as value parameters to the function library's
 * "remove" function. The result is whatever that function returns.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Plugins.PluginManagement;
using ElbeRix.Flow.Engine.Exceptions;
using ElbeRix.Flow.Engine.Formatting;
using ElbeRix.Flow.Engine.Interpretation;
using ElbeRix.Flow.Engine.Model.Expressions;
using ElbeRix.Flow.Engine.Scripting.Compilation.Functions;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Translation.Xml;
using ElbeRix.Flow.Engine.Model.Execution;
using ElbeRix.Flow.Engine.Scripting.Translation;
using ElbeRix.Flow.Engine.Scripting.Analysis.Visitors;
using ElbeRix.Flow.Engine.Scripting.Translation.OData;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    internal class ExceptNode : OperandNode
    {
        public OperandNode SourceExpressionNode { get; set; }

        public ExpressionNode RecordExpressionNode { get; set; }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            // A function library is created from the scope on every evaluation. Both operands are
            // evaluated eagerly, source before record, before the call is made.
            return scope.CreateFunctionLibrary().ExecuteFunction(
                "remove",
                new List<FunctionParameter>
                {
                    new ValueParameter(SourceExpressionNode.Evaluate(scope, adapter)),
                    new ValueParameter(RecordExpressionNode.Evaluate(scope, adapter))
                });
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // Source descendants come first, then record descendants, both in the same context.
            // This differs from the where clause, which gives its filter a child context.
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

/*
 * Models a CASE expression: an ordered list of WHEN clauses, each pairing a condition with a
 * result, plus a default result. At runtime the first clause whose condition is truthy supplies
 * the value, and the default is used when none matches. At design time no branch is chosen.
 * Instead every condition and every result is evaluated to check that the construct is well
 * formed, and the first result stands for the whole expression. Node discovery walks the
 * conditions, results and default in clause order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Plugins.PluginManagement;
using ElbeRix.Flow.Engine.Exceptions;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Formatting;
using ElbeRix.Flow.Engine.Interpretation;
using ElbeRix.Flow.Engine.Model.Expressions;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Translation.Xml;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Scripting.Translation;
using ElbeRix.Flow.Engine.Scripting.Analysis.Visitors;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    internal class CaseNode : OperandNode
    {
        public CaseNode()
        {
            // Cases starts empty, so a node with no clauses evaluates straight to the default at
            // runtime.
            Cases = new List<WhenClause>();
        }

        public IList<WhenClause> Cases { get; private set; }

        /// <summary>
        /// Must be set before evaluation or node discovery, because Evaluate, GetDesigntimeValue
        /// and FindAllNodes all read it without a null check.
        /// </summary>
        public ExpressionNode DefaultCaseExpression { get; set; }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            if (!scope.IsRuntime)
                return GetDesigntimeValue(scope, adapter);

            // Clauses are tried in list order and the loop stops at the first truthy condition, so
            // later conditions and results are never evaluated. For example, if clauses 1 and 2
            // are both true, only clause 1's result runs.
            foreach (var when in Cases)
                if (when.ConditionExpression.Evaluate(scope, adapter).IsTruthy)
                    return when.ResultExpression.Evaluate(scope, adapter);

            return DefaultCaseExpression.Evaluate(scope, adapter);
        }

        private IValue GetDesigntimeValue(IExpressionScope scope, ILiteralAdapter adapter)
        {
            // This is a lazy query, so the conditions are evaluated only when the All check below
            // enumerates them.
            var conditionValues = Cases.Select(c => c.ConditionExpression.Evaluate(scope, adapter));
            // Each condition must yield a variable value that is simple, not complex; any other
            // kind of condition is a syntax error.
            if (!conditionValues.All(c => c.IsVariable() && c.AsVariable().Variable.IsSimple()))
                throw new SyntaxException("All condition expressions of a CASE construction must return simple values.");

            // The default is appended last, so the list holds the clause results followed by the
            // default; two WHEN clauses give three entries. The `as` cast turns any non-variable
            // result into null, and ToList evaluates each expression exactly once.
            var resultValues = Cases.Select(c => c.ResultExpression).And(DefaultCaseExpression)
                .Select(e => e.Evaluate(scope, adapter)).Select(r => r as WorkflowVariableValue).ToList();

            if (resultValues.Any(v => v == null))
                throw new SyntaxException("All results of CASE expression must be a variable.");

            // The list is never empty because the default is always appended, so First is safe
            // even with no clauses.
            var firstResultValue = resultValues.First();

            if (!resultValues.All(v => v.Variable.Type == firstResultValue.Variable.Type))
                throw new Exception("All results of a CASE expression must be the same type.");

            // For complex types, equal type alone is not enough: each later result must also match
            // the first one's fields. Skip(1) avoids comparing the first with itself.
            if (firstResultValue.Variable.IsComplex())
                if (resultValues.Skip(1).Any(v => !WorkflowVariable.AreComplexContentsEqual(
                    firstResultValue.Variable.AsComplex(), v.Variable.AsComplex())))
                    throw new SyntaxException("All values returned by a CASE expression must have the same fields");

            return firstResultValue;
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // Yields each clause's condition descendants, then its result descendants, in clause
            // order, and the default's descendants last. The same context is passed to every
            // child.
            return Cases.SelectMany(c => c.ConditionExpression.FindAllNodes(context)
                .Concat(c.ResultExpression.FindAllNodes(context)))
                .Concat(DefaultCaseExpression.FindAllNodes(context));
        }

		public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
		{
			return false;
		}

		public override string Description
        {
			get { return "case expression"; }
        }

        public class WhenClause
        {
            public ExpressionNode ConditionExpression { get; set; }

            public ExpressionNode ResultExpression { get; set; }
        }
    }
}

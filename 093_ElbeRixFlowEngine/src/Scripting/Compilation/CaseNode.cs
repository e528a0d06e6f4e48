/*
 * Evaluates a CASE construction. At runtime it tests each WHEN condition in list order and returns
 * the result of the first truthy one, falling back to the default expression. At design time it
 * picks no branch. Instead it checks that every condition yields a simple variable and that every
 * result, including the default, is a variable of one type with matching complex fields, then
 * returns the first result as the representative value. The node never reports itself as
 * translatable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Translation;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    internal class CaseNode : OperandNode
    {
        #region Nested type: WhenClause

        /// <summary>
        /// Pairs one WHEN condition with the expression whose value is returned when that condition
        /// is truthy.
        /// </summary>
        public class WhenClause
        {
            public ExpressionNode ConditionExpression { get; set; }
            public ExpressionNode ResultExpression { get; set; }
        }

        #endregion

        public CaseNode()
        {
            // Starts empty so callers can add clauses through Cases; with no clauses, runtime
            // evaluation goes straight to the default expression.
            Cases = new List<WhenClause>();
        }

        public IList<WhenClause> Cases { get; private set; }
        public ExpressionNode DefaultCaseExpression { get; set; }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            // Design-time scopes evaluate and validate every branch instead of choosing one.
            if (!scope.IsRuntime)
            {
                return GetDesigntimeValue(scope, adapter);
            }
            // Order matters: the first truthy condition wins and later conditions are not
            // evaluated. For example, with conditions false, true, true, only the first two
            // conditions run and the second clause's result is returned.
            foreach (WhenClause when in Cases)
            {
                bool cond = when.ConditionExpression.Evaluate(scope, adapter).IsTruthy;
                if (cond)
                {
                    return when.ResultExpression.Evaluate(scope, adapter);
                }
            }
            // Reached only when no condition was truthy, which includes the case of an empty Cases
            // list.
            return DefaultCaseExpression.Evaluate(scope, adapter);
        }
        private IValue GetDesigntimeValue(IExpressionScope scope, ILiteralAdapter adapter)
        {
            // Each condition's value must be a variable whose variable is simple; one failing
            // condition rejects the whole construction.
            if (!Cases.Select(c => c.ConditionExpression.Evaluate(scope, adapter)).All(c => c.IsVariable() && c.AsVariable().Variable.IsSimple()))
                throw new SyntaxException("All condition expressions of a CASE construction must return simple values.");

            // Collects the result values of all clauses together with DefaultCaseExpression,
            // converting each to a WorkflowVariableValue, or null if the cast fails.
            var results =
                Cases.Select(c => c.ResultExpression).And(DefaultCaseExpression).Select(item => item.Evaluate(scope, adapter)).Select(
                        c => c as WorkflowVariableValue).ToList();
            if (results.Any(v => v == null)) throw new SyntaxException("All results of CASE expression must be a variable.");

            // Once all results are checked to share one type, any of them can represent the CASE
            // value, and the first one is used.
            var firstResultValue = results.First();

            if (!results.All(v => v.Variable.Type == firstResultValue.Variable.Type))
                throw new Exception("All results of a CASE expression must be the same type.");

            // For complex results, each later result's fields are compared with the first result's
            // fields; simple results need only the type check above.
            if (firstResultValue.Variable.IsComplex() &&
                results.Skip(1).Any(
                    v =>
                    !WorkflowVariable.AreComplexContentsEqual(firstResultValue.Variable.AsComplex(), v.Variable.AsComplex())))
                throw new SyntaxException("All values returned by a CASE expression must have the same fields");

            return firstResultValue;
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // Yields each clause's condition nodes, then its result nodes, and finally the default
            // expression's nodes, all in the same context.
            return Cases.SelectMany(c => c.ConditionExpression.FindAllNodes(context).Concat(c.ResultExpression.FindAllNodes(context))).Concat(
                DefaultCaseExpression.FindAllNodes(context));
        }

        public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return false;
        }

        public override string Description
        {
            get { return "case expression"; }
        }
    }
}

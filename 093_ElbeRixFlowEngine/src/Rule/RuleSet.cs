/*
 * Wraps a script expression used as a boolean condition, and exposes its source text, its truth
 * value against a trinket space and the variables it reads.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Engine.Rule
{
    public class RuleSet
    {
        #region Class members

        private readonly FlowScriptExpression expression;

        #endregion

        #region Construction

        /// <summary>
        /// Null or empty source text throws ArgumentException before any expression object is
        /// created.
        /// </summary>
        public RuleSet(string expression)
        {
            if (string.IsNullOrEmpty(expression))
            {
                throw new ArgumentException("Argument 'expression' must not be null or empty.");
            }
            this.expression = new FlowScriptExpression(expression);
        }

        public static RuleSet No => new RuleSet("{0}");

        #endregion

        #region Properties

        public string Expression => expression.Code;

        #endregion

        #region Methods

        /// <summary>
        /// Evaluates the script against the trinkets, converts the outcome to a boolean trinket and
        /// returns that trinket's value.
        /// </summary>
        internal async Task<bool> Evaluate(ITrinketSpace trinkets)
        {
            var evaluationResult = await expression.Evaluate(trinkets);
            return evaluationResult.ConvertToBooleanTrinket().Value;
        }

        public virtual IEnumerable<string> GetNamesOfUsedVariables() =>
            expression.FindAllValueSymbolsWithFunctions();

        #endregion
    }
}

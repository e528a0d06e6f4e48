#if !WINRT
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;

using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Rule
{
	/// <summary>
	/// Represents a collection of rules that are enforced when updaing one or multiple variables.
	/// </summary>
	/// <remarks>Instances of this class are immutable.</remarks>
	public class RuleSet
	{
		/// <summary>
		/// Validates a single variable
		/// </summary>
		/// <param name="expression">The expression to evaluate.</param>
		/// <exception cref="ArgumentException">If the expression was null or empty.</exception>
		public RuleSet(string expression)
		{
			if (String.IsNullOrEmpty(expression))
				throw new ArgumentException("Argument 'expression' must not be null or empty.");

			this.expression = new FlowScriptExpression(expression);
		}

		public static RuleSet No { get { return new RuleSet("{0}"); } }

		readonly FlowScriptExpression expression;
		public string Expression { get { return expression.Code; }}

		internal bool Evaluate(ITrinketSpace trinkets)
		{
			return expression.Evaluate(trinkets).Convert<BooleanTrinket>().Value;
		}

		public virtual IEnumerable<string> GetNamesOfUsedVariables()
		{
			yield break;
		}
	}
}
#endif

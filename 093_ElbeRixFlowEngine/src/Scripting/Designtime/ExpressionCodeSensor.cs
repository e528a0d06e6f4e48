/*
 * Wraps an InternalExpressionCodeSensor. The constructor passes all its arguments straight to it,
 * and the three properties return its completion suggestions for the start of the text, its
 * highlight ranges and its error ranges. Callers reach the analysis results only through these
 * getters, because the wrapped sensor stays private.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using System.Collections.Generic;


namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
	public class ExpressionCodeSensor
	{
		private readonly InternalExpressionCodeSensor internalCodeSensor;

		public ExpressionCodeSensor(
			string								expression,
			IVariableSpace						variableSpace,
			FlowScriptContext					context,
			VariableUsage						scopeVariable,
			bool								fullProgram,
			ComplexVariable						expectationOrNull,
			System.Action<IMutableScope>		scopeActionOrNull)
		{
			internalCodeSensor = new InternalExpressionCodeSensor(
				expression, variableSpace, context, scopeVariable, fullProgram, expectationOrNull, scopeActionOrNull);
		}

		public IEnumerable<AutoCompleteItem> SuggestionsAtBOF
		{
			get
			{
				return internalCodeSensor.AutoCompleteItemsAtBOF;
			}
		}

		public IEnumerable<HighlightRange> HighlightRanges
		{
			get
			{
				return internalCodeSensor.HighlightRanges;
			}
		}
		
		public IEnumerable<ErrorRange> ErrorRanges
		{
			get
			{
				return internalCodeSensor.ErrorRanges;
			}
		}
	}
}

/*
 * Public facade over InternalExpressionCodeSensor. The constructor builds the internal sensor from
 * the expression, variable space, scope variable and full-program flag. The three properties
 * forward AutoCompleteItemsAtBOF, HighlightRanges and ErrorRanges from it without changing them.
 */
using ElbeRix.Workflow.Variables;
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting.Designtime
{
    public class ExpressionCodeSensor
    {
        private InternalExpressionCodeSensor internalCodeSensor;

        public ExpressionCodeSensor(string expression, WorkflowVariableCollection variableSpace, VariableUsage scopeVariable, bool fullProgram)
        {
            this.internalCodeSensor = new InternalExpressionCodeSensor(expression, variableSpace, scopeVariable, fullProgram);
        }

        public IEnumerable<AutoCompleteItem> SuggestionsAtBOF { get { return this.internalCodeSensor.AutoCompleteItemsAtBOF; } }
        public IEnumerable<HighlightRange> HighlightRanges { get { return this.internalCodeSensor.HighlightRanges; } }
        public IEnumerable<ErrorRange> ErrorRanges { get { return this.internalCodeSensor.ErrorRanges; } }
    }
}

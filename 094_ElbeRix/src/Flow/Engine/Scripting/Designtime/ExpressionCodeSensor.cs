/*
 * Public wrapper around InternalExpressionCodeSensor: the constructor hands all its arguments to
 * it unchanged, and the three properties only forward its results.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
    public class ExpressionCodeSensor
    {
        private readonly InternalExpressionCodeSensor internalCodeSensor;

        public ExpressionCodeSensor(string expression, IVariableSpace variableSpace, VariableUsage scopeVariable, bool fullProgram, ComplexVariable expectationOrNull, Action<IMutableScope> scopeActionOrNull)
        {
            internalCodeSensor = new InternalExpressionCodeSensor(expression, variableSpace, scopeVariable, fullProgram, expectationOrNull, scopeActionOrNull);
        }

        /// <summary>
        /// Read from AutoCompleteItemsAtBOF on each access; nothing is cached here.
        /// </summary>
        public IEnumerable<AutoCompleteItem> SuggestionsAtBOF
        {
            get
            {
                return internalCodeSensor.AutoCompleteItemsAtBOF;
            }
        }

        /// <summary>
        /// Forwarded from the internal sensor on each read.
        /// </summary>
        public IEnumerable<HighlightRange> HighlightRanges
        {
            get
            {
                return internalCodeSensor.HighlightRanges;
            }
        }

        /// <summary>
        /// Forwarded from the internal sensor on each read.
        /// </summary>
        public IEnumerable<ErrorRange> ErrorRanges
        {
            get
            {
                return internalCodeSensor.ErrorRanges;
            }
        }
    }
}

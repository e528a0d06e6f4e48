/*
 * Checks the expressions in a TemplateString against a variable space, either for string output or
 * for trinket output. Both public extensions pass a flag to one private iterator, which runs the
 * async check synchronously and turns a thrown exception's message into at most one
 * TaskConfigurationError.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Connector;

namespace ElbeRix.Flow.Connector.Util
{
    public static class TemplateStringChecking
    {
        public static IEnumerable<TaskConfigurationError> FindErrorsForStringOutput(
             this ElbeRix.Flow.Engine.Text.TemplateString templateString,
             ElbeRix.Flow.Engine.Model.Variables.IVariableSpace variableSpace,
             ElbeRix.Flow.Engine.Model.Variables.VariableUsage scopeOrNull = null)
        {
            return templateString.FindErrors(variableSpace, scopeOrNull, true);
        }

        public static IEnumerable<TaskConfigurationError> FindErrorsForTrinketOutput(
             this ElbeRix.Flow.Engine.Text.TemplateString templateString,
             ElbeRix.Flow.Engine.Model.Variables.IVariableSpace variableSpace,
             ElbeRix.Flow.Engine.Model.Variables.VariableUsage scopeOrNull = null)
        {
            return templateString.FindErrors(variableSpace, scopeOrNull, false);
        }

        /// <summary>
        /// The method is an iterator, so the check runs only when the caller enumerates the result,
        /// and it runs again on each enumeration.
        /// </summary>
        private static IEnumerable<TaskConfigurationError> FindErrors(
                this ElbeRix.Flow.Engine.Text.TemplateString templateString,
                ElbeRix.Flow.Engine.Model.Variables.IVariableSpace variableSpace,
                ElbeRix.Flow.Engine.Model.Variables.VariableUsage scopeOrNull,
                bool forStringOutput)
        {
            string expressionError = null;
            try
            {
                // Task.Run starts the async check on the thread pool rather than the caller's
                // context, and GetResult then blocks until it finishes.
                Task.Run(async () =>
                {
                    if (forStringOutput)
                    {
                        await templateString.CheckExpressionsForStringOutput(variableSpace, scopeOrNull);
                    }
                    else
                    {
                        await templateString.CheckExpressionsForTrinketOutput(variableSpace, scopeOrNull);
                    }
                }).GetAwaiter().GetResult();
            }
            catch (Exception expressionErrorException)
            {
                // Only the message is kept, so the exception type and stack trace are lost. An
                // error is reported whenever the message is not null, even if it is empty.
                expressionError = expressionErrorException.Message;
            }

            if (expressionError != null)
            {
                yield return new TaskConfigurationError(expressionError, true, null);
            }
        }
    }
}

/*
 * Walks a braced path expression through a variable space, starting at the root variable and
 * stepping into record members for each further part.
 */
using System;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Extensions
{
    public static class VariableSpaceExtensions
    {
        public static WorkflowVariable GetVariableFromExpressionOrNull(this IVariableSpace variableSpace, string mappingExpression)
        {
            var expression = mappingExpression.Trim('{', '}');
            string[] splitExpression = expression.Split(VariableUsage.PathSeparator);
            string variableName = splitExpression.Length > 0 ? splitExpression[0] : expression;
            // An unknown root returns null, but a path that passes through a non-record variable
            // throws, so null means only that the root is absent.
            if (!variableSpace.ContainsVariable(variableName)) return null;
            var variable = variableSpace.GetVariable(variableName);
            for (int index = 1; index < splitExpression.Length; index++)
            {
                if (variable is RecordVariable)
                {
                    variableName = splitExpression[index];
                    variable = (variable as RecordVariable).Members[variableName];
                }
                else
                {
                    // The message quotes the trimmed expression, not the original with braces.
                    throw new Exception(String.Format("Unable to get variable from expression '{0}'. Expression part '{1}' is not a RecordVariable.", expression, variableName));
                }
            }
            return variable;
        }
    }
}

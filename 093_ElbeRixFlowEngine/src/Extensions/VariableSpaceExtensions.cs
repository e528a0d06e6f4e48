/*
 * Resolves a braced path expression to a workflow variable, starting from a root variable in the
 * space and following record members part by part.
 */
using System;
using ElbeRix.Flow.Engine.Model.Variables;
using static ElbeRix.Flow.Engine.Model.Variables.VariableUsage;

namespace ElbeRix.Flow.Engine.Extensions
{
    public static class VariableSpaceExtensions
    {
        public static WorkflowVariable GetVariableFromExpressionOrNull(this IVariableSpace variableSpace, string mappingExpression)
        {
            var expression = mappingExpression.Trim(new []{'{','}'});
            var parts = expression.Split(PathSeparator);

            string rootKey = parts.Length != 0 ? parts[0] : expression;

            // An unknown root gives null, but a known root with a non-record in the middle of the
            // path throws, so OrNull covers only the first case.
            if (!variableSpace.ContainsVariable(rootKey))
            {
                return null;
            }

            var workflowVariable = variableSpace.GetVariable(rootKey);

            for (int i = 1; i < parts.Length; i++)
            {
                if (workflowVariable is RecordVariable recVar)
                {
                    rootKey = parts[i];
                    workflowVariable = recVar.Members[rootKey];
                }
                else
                {
                    throw new Exception($"Unable to get variable from expression '{expression}'. Expression part '{rootKey}' is not a RecordVariable.");
                }
            }

            return workflowVariable;
        }
    }
}

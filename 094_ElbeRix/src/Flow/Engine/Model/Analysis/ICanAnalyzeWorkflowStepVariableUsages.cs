/*
 * Lists the names of the root variables that a workflow step requires.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Model.Analysis
{
    public interface ICanAnalyzeWorkflowStepVariableUsages
    {
        IEnumerable<string> GetRequiredRootVariables(WorkflowStep step);
    }
}

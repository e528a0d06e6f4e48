/*
 * Contract that lists, for one WorkflowStep, the names of the root variables it requires.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Model.Analysis
{
    public interface ICanAnalyzeWorkflowStepVariableUsages
    {
        IEnumerable<string> GetRequiredRootVariables(WorkflowStep step);
    }
}

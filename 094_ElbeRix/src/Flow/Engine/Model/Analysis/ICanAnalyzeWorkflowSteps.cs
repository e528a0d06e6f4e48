/*
 * Derives a step's output variables from an input variable space, and tells whether the step
 * forwards variables from all of its arms.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Model.Analysis
{
    public interface ICanAnalyzeWorkflowSteps
    {
        IEnumerable<WorkflowVariable> TryGetOutput(WorkflowStep step, IVariableSpace input);
        bool ForwardsVariablesFromAllArms(WorkflowStep step);
    }
}

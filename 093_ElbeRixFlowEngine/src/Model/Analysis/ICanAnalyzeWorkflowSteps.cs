/*
 * Contract for analysing a step in two ways.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Model.Analysis
{
    public interface ICanAnalyzeWorkflowSteps
    {
        /// <summary>
        /// Computes a step's output variables asynchronously from an input variable space.
        /// </summary>
        ValueTask<IEnumerable<WorkflowVariable>> TryGetOutput(WorkflowStep step, IVariableSpace input);
        /// <summary>
        /// A per-step yes-or-no answer about forwarding variables from all arms.
        /// </summary>
        bool ForwardsVariablesFromAllArms(WorkflowStep step);
    }
}

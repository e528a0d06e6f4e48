/*
 * Contract for getting a MachineStep's output variable; the result may be null.
 */
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Model.Analysis
{
    public interface ICanAnalyzeMachineSteps
    {
        WorkflowVariable TryGetMachineStepOutputOrNull(MachineStep machineStep);
    }
}

/*
 * Reports a machine step's output variable, where null means none was found.
 */
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Model.Analysis
{
    public interface ICanAnalyzeMachineSteps
    {
        WorkflowVariable TryGetMachineStepOutputOrNull(MachineStep machineStep);
    }
}

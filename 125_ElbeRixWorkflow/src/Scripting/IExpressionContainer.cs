using ElbeRix.Workflow.Variables;

namespace ElbeRix.Workflow.Scripting
{
    /// <summary>
    /// Holds script expressions that can be checked against the workflow's variables.
    /// </summary>
    public interface IExpressionContainer
    {
        void CheckExpressions(WorkflowVariableCollection variableSpace);
    }
}

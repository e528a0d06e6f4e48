/*
 * Describes a SharedOperationInput as a workflow record variable named OperationInput, built from
 * the input's runtime type.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Communication.DC.VisualPlanning;

namespace ElbeRix.Flow.Engine.Extensions
{
    public static class SharedOperationInputExtensions
    {
#pragma warning disable IDE1006 // Naming Styles
        /// <summary>
        /// GetType() makes the actual derived type shape the record. The as-cast gives null if the
        /// converter returns a variable that is not a RecordVariable.
        /// </summary>
        public static WorkflowVariable ToWorkflowVariable(this SharedOperationInput operationInput) => 
            EngineConverter.TypeToWorkflowVariable(operationInput.GetType(), "OperationInput") as RecordVariable;
#pragma warning restore IDE1006 // Naming Styles
    }
}

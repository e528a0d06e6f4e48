/*
 * Enumerable set of WorkflowVariable items, looked up by name through ContainsVariable,
 * GetVariable or GetVariableOrNull.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    public interface IVariableSpace : IEnumerable<WorkflowVariable>
    {
        bool ContainsVariable(string variableName);
        WorkflowVariable GetVariable(string variableName);
        WorkflowVariable GetVariableOrNull(string variableName);
    }
}

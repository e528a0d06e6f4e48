/*
 * Enumerable set of workflow variables looked up by name. It offers two lookups, GetVariable and
 * GetVariableOrNull, and the latter's name marks null for a missing variable.
 */
using System.Collections;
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

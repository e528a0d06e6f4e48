/*
 * DictionaryVariableSpace serves variable lookups and enumeration from a dictionary keyed by
 * variable name. It keeps the caller's dictionary by reference and does not copy it, so later
 * changes the caller makes to that dictionary show through here.
 */
using System.Collections;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    public class DictionaryVariableSpace : IVariableSpace, IEnumerable<WorkflowVariable>
    {
        private readonly Dictionary<string, WorkflowVariable> _variables;

        public DictionaryVariableSpace(Dictionary<string, WorkflowVariable> variables)
        {
            _variables = variables;
        }

        public IEnumerator<WorkflowVariable> GetEnumerator()
        {
            // Yields the values only, in the dictionary's enumeration order, which is not a
            // guaranteed order.
            return _variables.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public bool ContainsVariable(string variableName)
        {
            return _variables.ContainsKey(variableName);
        }

        public WorkflowVariable GetVariable(string variableName)
        {
            // Throws KeyNotFoundException for an unknown name. Use GetVariableOrNull when a
            // missing variable is expected.
            return _variables[variableName];
        }

        public WorkflowVariable GetVariableOrNull(string variableName)
        {
            if (_variables.TryGetValue(variableName, out var variableDefinition))
            {
                return variableDefinition;
            }
            else
            {
                return null;
            }
        }
    }
}

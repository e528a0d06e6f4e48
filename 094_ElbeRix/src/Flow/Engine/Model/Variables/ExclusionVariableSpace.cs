/*
 * Presents another variable space with a fixed set of names hidden. Every lookup and the
 * enumeration check the exclusion set first and otherwise defer to the inner space.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    /// <summary>
    /// A variable space that exludes a list of variables from another variable space
    /// </summary>
    /// <remarks>
    /// This class is immutable.
    /// </remarks>
    class ExclusionVariableSpace : IVariableSpace
    {
        private readonly HashSet<string> excluded;
        private readonly IVariableSpace inner;

        public ExclusionVariableSpace(IVariableSpace inner, IEnumerable<string> excluded)
        {
            // Copied into a HashSet so lookups are constant time and duplicate names collapse;
            // later changes to the passed sequence have no effect.
            this.excluded = new HashSet<string>(excluded);
            this.inner = inner;
        }

        public bool ContainsVariable(string variableName)
        {
            // A variable counts only if the inner space has it and its name isn't excluded.
            return inner.ContainsVariable(variableName) && !excluded.Contains(variableName);
        }

        public IEnumerator<WorkflowVariable> GetEnumerator()
        {
            return GetEnumeratorImpl();
        }

        public WorkflowVariable GetVariable(string variableName)
        {
            // Built on GetVariableOrNull, so an excluded name throws KeyNotFoundException exactly
            // like an absent one.
            var variable = GetVariableOrNull(variableName);
            if (variable == null)
                throw new KeyNotFoundException();
            return variable;
        }

        public WorkflowVariable GetVariableOrNull(string variableName)
        {
            // Checked before the inner space so a hidden name is never looked up there; for
            // example, with "x" excluded, "x" yields null even if inner holds it.
            if (excluded.Contains(variableName))
                return null; 

            return inner.GetVariableOrNull(variableName);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumeratorImpl();
        }

        private IEnumerator<WorkflowVariable> GetEnumeratorImpl()
        {
            // Filters by each variable's Name, and the filter runs again on every enumeration.
            return inner.Where(v => !excluded.Contains(v.Name)).GetEnumerator();
        }
    }
}

/*
 * Layers two variable spaces so that lookups try the inner space first and fall back to the outer
 * one, letting inner variables shadow outer ones with the same name. Both spaces are asked on
 * every call, so later changes to either show through.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    /// <summary>
    /// Overlays the outer IVariableSpace with the inner IVariableSpace
    /// </summary>
    public class ChainedVariableSpace : IVariableSpace
    {
        private readonly IVariableSpace inner;
        private readonly IVariableSpace outer;

        public ChainedVariableSpace(IVariableSpace inner, IVariableSpace outer)
        {
            this.inner = inner;
            this.outer = outer;
        }

        public IVariableSpace Inner => inner;
        public IVariableSpace Outer => outer;

        public bool ContainsVariable(string variableName) =>
            inner.ContainsVariable(variableName) ||
            outer.ContainsVariable(variableName);

        public WorkflowVariable GetVariable(string variableName)
        {
            // Testing ContainsVariable first sends the lookup to outer whenever inner lacks the
            // name; what happens when neither has it depends on outer.
            if (inner.ContainsVariable(variableName))
                return inner.GetVariable(variableName);

            return outer.GetVariable(variableName);
        }

        public WorkflowVariable GetVariableOrNull(string variableName) =>
            inner.GetVariableOrNull(variableName) ??
            outer.GetVariableOrNull(variableName);

        /// <summary>
        /// Concat yields inner's variables, then outer's, with no de-duplication, so a shadowed
        /// name appears twice, inner's first.
        /// </summary>
        public IEnumerator<WorkflowVariable> GetEnumerator()
            => inner.Concat(outer).GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            => inner.Concat(outer).GetEnumerator();
    }
}

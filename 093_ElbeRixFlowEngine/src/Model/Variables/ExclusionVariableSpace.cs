/*
 * Filters an inner variable space by hiding a fixed set of names from lookups and from
 * enumeration, and passes everything else to the inner space.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    /// <summary>
    /// Excludes a given set of variables from the inner IVariableSpace
    /// </summary>
    internal class ExclusionVariableSpace : IVariableSpace
    {
        private readonly HashSet<string> excluded;
        private readonly IVariableSpace inner;

        public ExclusionVariableSpace(IVariableSpace inner, IEnumerable<string> excluded)
        {
            // The names are copied into a set here, so later changes to the passed sequence have
            // no effect; matching uses the default case-sensitive string comparison.
            this.excluded = new HashSet<string>(excluded);
            this.inner = inner;
        }

        public bool ContainsVariable(string variableName) =>
            !excluded.Contains(variableName) && inner.ContainsVariable(variableName);

        public IEnumerator<WorkflowVariable> GetEnumerator() => GetEnumeratorImpl();

        /// <summary>
        /// Throws KeyNotFoundException both for excluded names and when inner returns null.
        /// </summary>
        public WorkflowVariable GetVariable(string variableName)
        {
            var result = GetVariableOrNull(variableName);
            if (result == null)
                throw new KeyNotFoundException();
            return result;
        }

        public WorkflowVariable GetVariableOrNull(string variableName)
        {
            if (excluded.Contains(variableName))
                return null;
            return inner.GetVariableOrNull(variableName);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumeratorImpl();

        /// <summary>
        /// Filtering is lazy and reflects inner's contents at the time of enumeration.
        /// </summary>
        private IEnumerator<WorkflowVariable> GetEnumeratorImpl() =>
            inner.Where(v => !excluded.Contains(v.Name)).GetEnumerator();
    }
}

using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    /// <summary>
    /// Used as an easier target of Chaining, so it can be used as parameters without having to be null checked
    /// </summary>
    public sealed class EmptyVariableSpace : IVariableSpace
    {
        /// <summary>
        /// Since it is a stateless singleton, one instance can be shared everywhere.
        /// </summary>
        private static readonly EmptyVariableSpace instance = new();

        public static EmptyVariableSpace Instance { get { return instance; } }

        private EmptyVariableSpace() { }

        public bool ContainsVariable(string variableName) => false;

        public IEnumerator<WorkflowVariable> GetEnumerator()
        {
            yield break;
        }

        public WorkflowVariable GetVariable(string variableName)
        {
            // Matches the contract of the other spaces: GetVariable throws, while
            // GetVariableOrNull returns null.
            throw new KeyNotFoundException();
        }

        public WorkflowVariable GetVariableOrNull(string variableName) => null;

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            yield break;
        }
    }
}

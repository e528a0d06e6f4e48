using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    /// <summary>
    /// Represents a simple scalar value type, such a string or int.
    /// </summary>
    public class SimpleVariable : WorkflowVariable
    {
        /// <summary>
        /// Creates a new SimpleVariable with the specified name.
        /// </summary>
        public SimpleVariable(string name)
            : base(name)
        {
        }

        /// <summary>
        /// The clone keeps the reference count so that usage tracking carries over to the copy.
        /// </summary>
        public override WorkflowVariable CloneVariable()
        {
            var clone = new SimpleVariable(Name);
            clone.ReferenceCount = ReferenceCount;
            return clone;
        }

        /// <summary>
        /// Gets the type of this variable.
        /// </summary>
        public override VariableType Type { get { return VariableType.Simple; } }

        /// <summary>
        /// Only the name is returned, so a simple variable prints as it is written in a script.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// An unset scalar starts as an empty string trinket rather than null.
        /// </summary>
        internal override Trinket ToEmptyTrinket()
        {
            return StringTrinket.Empty;
        }
    }
}

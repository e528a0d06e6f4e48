/*
 * Declares the tuple kind of workflow variable: cloning makes a new tuple variable with the same
 * name, and its empty value is a new TupleTrinket built with no arguments.
 */
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    public class TupleVariable : WorkflowVariable
    {
        public TupleVariable(string name)
            : base(name)
        {
        }

        public override WorkflowVariable CloneVariable()
        {
            return new TupleVariable(Name);
        }

        /// <summary>
        /// Gets the type of this variable.
        /// </summary>
        public override VariableType Type { get { return VariableType.Tuple; } }

        internal override Trinket ToEmptyTrinket()
        {
            return new TupleTrinket();
        }
    }
}

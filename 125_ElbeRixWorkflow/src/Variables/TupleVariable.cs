/*
 * Describes a tuple-typed workflow variable that carries just a name; cloning builds a new
 * instance with the same name.
 */
namespace ElbeRix.Workflow.Variables
{
    public class TupleVariable: WorkflowVariable
    {
        public TupleVariable (string name)
            : base (name)
        {
        }

        public override WorkflowVariable CloneVariable ()
        {
            return new TupleVariable (Name);
        }

        public override VariableType Type {
            get { return VariableType.Tuple; }
        }
    }
}

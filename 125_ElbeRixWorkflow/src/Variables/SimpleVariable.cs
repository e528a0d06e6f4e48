/*
 * Describes a single-value workflow variable identified only by its name; both cloning and
 * building a value reference simply reuse that name.
 */
namespace ElbeRix.Workflow.Variables
{
    [System.Serializable]
    public class SimpleVariable: WorkflowVariable
    {
        public SimpleVariable (string name)
			: base (name)
        {
        }

        public override WorkflowVariable CloneVariable ()
        {
            return new SimpleVariable (Name);
        }

        public SimpleVariableReference ToValueReference()
        {
            return new SimpleVariableReference (Name);
        }

        public override VariableType Type {
            get { return VariableType.Simple; }
        }

        public override string ToString()
        {
            return Name;
        }

		/// <summary>
		/// The error flag is not set on Obsolete, so code that calls this constructor still
		/// compiles, with a warning.
		/// </summary>
		[System.Obsolete ("Only for serialization")]
		public SimpleVariable ()
		{
		}
    }
}

using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Model.Variables
{
	/// <summary>
	/// Plain value variable; its empty runtime value is the empty string trinket.
	/// </summary>
	public class SimpleVariable : WorkflowVariable
	{
		public SimpleVariable (string name)
			: base (name)
		{
		}

		public override WorkflowVariable CloneVariable ()
		{
			var copy = new SimpleVariable (Name) {
				ReferenceCount = ReferenceCount
			};

			return copy;
		}

		public override VariableType Type => VariableType.Simple;
		public override string ToString () => Name;

		internal override ValueTask<Trinket> ToEmptyTrinket ()
		{
			return new ValueTask<Trinket>(StringTrinket.Empty);
		}
	}
}

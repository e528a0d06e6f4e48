/*
 * Models a tuple workflow variable, which the visitor sees as a sequence of unnamed simple values
 * and whose empty runtime value yields no elements. Cloning keeps only the name: nullability, type
 * name, module and reference count are not carried over to the copy.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Model.Variables
{
	public class TupleVariable : WorkflowVariable
	{
		public TupleVariable (string name)
            : base(name)
		{
		}

		/// <summary>
		/// A tuple is a sequence of simple values.
		/// </summary>
		public override T Accept<T> (IWorkflowVariableVisitor<T> visitor)
		{
			return visitor.VisitSequence (new SimpleVariable ("_"), Nullable);
		}

		public override WorkflowVariable CloneVariable ()
		{
            return new TupleVariable(Name);
		}

		public override VariableType Type => VariableType.Tuple;

        internal override ValueTask<Trinket> ToEmptyTrinket ()
		{
            return new ValueTask<Trinket>(new TupleTrinket(() => Task.FromResult<IEnumerable<Trinket>>(Enumerable.Empty<Trinket>())));
		}
	}
}

using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Model.Variables
{
	/// <summary>
	/// A variable space in which variable name lookup is performed first on an inner variable space and then,
	/// if the variable is missing, on an outer variable space.
	/// </summary>
	/// <remarks>
	/// This class is immutable.
	/// </remarks>
	public class ChainedVariableSpace: IVariableSpace
	{
		private readonly IVariableSpace inner, outer;

		public ChainedVariableSpace(IVariableSpace inner, IVariableSpace outer)
		{
			this.inner = inner;
			this.outer = outer;
		}

		public IVariableSpace Inner
		{
			get { return inner; }
		}

		public IVariableSpace Outer
		{
			get { return outer; }
		}

		/// <summary>
		/// True if either space has the name; a name in both is resolved from the inner space.
		/// </summary>
		public bool ContainsVariable(string variableName)
		{
			return inner.ContainsVariable(variableName) || outer.ContainsVariable(variableName);
		}

		public WorkflowVariable GetVariable(string variableName)
		{
			// The inner space shadows the outer one; a name in neither lets the outer space
			// decide, typically throwing.
			return inner.ContainsVariable(variableName) ? inner.GetVariable(variableName) : outer.GetVariable(variableName);
		}

		public WorkflowVariable GetVariableOrNull(string variableName)
		{
			// An inner variable is returned when present; only a null from inner falls through to
			// outer.
			return inner.GetVariableOrNull(variableName) ?? outer.GetVariableOrNull(variableName);
		}

		public IEnumerator<WorkflowVariable> GetEnumerator()
		{
			// Enumeration is not shadowed: a name present in both spaces appears twice, inner
			// first.
			return inner.Concat(outer).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return inner.Concat(outer).GetEnumerator();
		}
	}
}

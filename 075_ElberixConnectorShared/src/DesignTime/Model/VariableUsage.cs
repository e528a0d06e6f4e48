using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Elberix.Connector.Shared.DesignTime.Model
{
	/// <summary>
	/// A workflow variable a task reads: its kind and its path ("order.id" is the member id of order).
	/// </summary>
	public class VariableUsage
	{
		public VariableUsage(VariableType expectedType, IEnumerable<string> path)
		{
			ExpectedType = expectedType;
			Path = path.ToList();
			if (Path.Count == 0)
				throw new ArgumentException("The path must have at least one element", nameof(path));
		}

		public VariableType ExpectedType { get; }

		public IReadOnlyList<string> Path { get; }

		public static VariableUsage Simple(string nameOrPath) => Parse(nameOrPath, VariableType.Simple);

		public static VariableUsage Parse(string nameOrPath, VariableType expectedType) => new VariableUsage(expectedType, nameOrPath.Split('.'));

		public override string ToString() => string.Join(".", Path);
	}

	/// <summary>The workflow variables a task can see, by name.</summary>
	public class WorkflowVariableCollection : IEnumerable<WorkflowVariable>
	{
		private readonly List<WorkflowVariable> variables;

		public WorkflowVariableCollection(IEnumerable<WorkflowVariable> variables)
		{
			this.variables = variables.ToList();
		}

		public IEnumerator<WorkflowVariable> GetEnumerator() => variables.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}

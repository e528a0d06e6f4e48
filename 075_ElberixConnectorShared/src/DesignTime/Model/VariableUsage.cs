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

		/// <summary>Separates the names of a path ("order.id").</summary>
		public const char PathSeparator = '.';

		public static VariableUsage Simple(string nameOrPath) => Parse(nameOrPath, VariableType.Simple);

		public static VariableUsage Record(string nameOrPath) => Parse(nameOrPath, VariableType.Record);

		public static VariableUsage Table(string nameOrPath) => Parse(nameOrPath, VariableType.Table);

		/// <summary>The variable the path names (a member of the record before it for each later name), or null.</summary>
		public WorkflowVariable ResolveVariable(WorkflowVariableCollection variableSpace)
		{
			var variable = variableSpace.FirstOrDefault(v => v.Name == Path[0]);
			foreach (var segment in Path.Skip(1))
			{
				variable = (variable as ComplexWorkflowVariable)?.Children.FirstOrDefault(v => v.Name == segment);
			}
			return variable;
		}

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

		/// <summary>
		/// A usage resolves when its path names a variable of the expected type.
		/// </summary>
		public bool CanResolve(VariableUsage usage)
		{
			var variable = usage.ResolveVariable(this);
			return variable != null && variable.VariableType == usage.ExpectedType;
		}

		public IEnumerator<WorkflowVariable> GetEnumerator() => variables.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}

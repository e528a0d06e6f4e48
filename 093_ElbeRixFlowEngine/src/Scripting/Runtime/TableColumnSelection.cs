using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Scripting.Runtime
{
	/// <summary>
	/// One column of a select: the expression evaluated per row and the name of the output column.
	/// </summary>
	public class TableColumnSelection
	{
		public TableColumnSelection(ICanBeEvaluated expression, string outputName)
		{
			Expression = expression;
			OutputName = outputName;
		}

		public ICanBeEvaluated Expression { get; }

		public string OutputName { get; }
	}
}

/*
 * Holder whose properties are set only in the constructor, pairing an evaluator with the scope it
 * runs in, plus an optional alias and an exclude flag.
 */
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Scripting
{
	public class TableQuery
	{
		public TableQuery(ICanBeEvaluated evaluator, IExpressionScope scope, string aliasOrNull, bool exclude)
		{
			Evaluator = evaluator;
			Scope = scope;
			AliasOrNull = aliasOrNull;
			Exclude = exclude;
		}

		/// <summary>
		/// Shorthand that sets no alias and exclude to false.
		/// </summary>
		public TableQuery(ICanBeEvaluated evaluator, IExpressionScope scope): this(evaluator, scope, null, false)
		{
		}

		public ICanBeEvaluated Evaluator { get; private set; }
		public IExpressionScope Scope { get; private set; }
		public string AliasOrNull { get; private set; }
		public bool Exclude { get; private set; }
	}
}

/*
 * Bundles what a table query needs: an evaluator, the scope to evaluate it in, an optional alias
 * and an exclude flag. The short constructor sets no alias and leaves Exclude false. The
 * properties are set only in the constructor.
 */
namespace ElbeRix.Flow.Engine.Scripting
{
    using ElbeRix.Flow.Engine.Scripting.Compilation;

    public class TableQuery
    {
        public TableQuery(ICanBeEvaluated evaluator, IExpressionScope scope, string aliasOrNull, bool exclude)
        {
            Evaluator = evaluator;
            Scope = scope;
            AliasOrNull = aliasOrNull;
            Exclude = exclude;
        }

        public TableQuery(ICanBeEvaluated evaluator, IExpressionScope scope) : this(evaluator, scope, null, false)
        {
        }

        public ICanBeEvaluated Evaluator { get; private set; }

        public IExpressionScope Scope { get; private set; }

        public string AliasOrNull { get; private set; }

        public bool Exclude { get; private set; }
    }
}

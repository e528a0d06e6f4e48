/*
 * Groups a table value by a list of aliased key expressions. The table expression is evaluated,
 * and the grouping is delegated to the resulting value. The node never reports itself as
 * translatable.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
	public class GroupByKey
	{
		public GroupByKey(ExpressionNode source, string alias)
		{
			Source = source;
			Alias = alias;
		}

		public ExpressionNode Source { get; }
		public string Alias { get; }
	}

	public class GroupByNode : OperandNode
	{
		public List<GroupByKey> GroupClauses { get; set; } = new();
		public OperandNode TableExpressionNode { get; set; }

		public override async ValueTask<IValue> Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
		{
			return await (await TableExpressionNode.Evaluate(scope, adapter)).GroupBy(GroupClauses, scope, adapter);
		}

		public override Task<bool> CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
		{
			return Task.FromResult(false);
		}

		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			// The table expression is searched in the given context, while each key expression is
			// searched in a child context derived from the table expression.
			return TableExpressionNode.FindAllNodes(context).Concat(GroupClauses.SelectMany(s => s.Source.FindAllNodes(context.ChildContext(TableExpressionNode))));
		}

		public override string Description => "group by clause";
	}
}

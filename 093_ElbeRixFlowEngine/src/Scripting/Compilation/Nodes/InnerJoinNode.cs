/*
 * Joins two table expressions, each with its own alias, on a list of left/right expression pairs.
 * The first table is evaluated before the other, and the join itself is performed by the first
 * table's value. The node never reports itself as translatable.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
	/// <summary>
	/// A pair of join expressions: Left is tied to the first table and Right to the other, which
	/// decides the context each side is searched in.
	/// </summary>
	public class JoinOnClause
	{
		
		public JoinOnClause(ExpressionNode left, ExpressionNode right)
		{
			Left = left;
			Right = right;
		}

		public readonly ExpressionNode Left;
		public readonly ExpressionNode Right;
	}

	public class JoinNode : OperandNode
	{
		public List<JoinOnClause> JoinOnClauses { get; set; } = new();
		public OperandNode TableExpressionNode { get; set; }
		public string Alias { get; set; }
		public OperandNode OtherTableExpressionNode { get; set; }
		public string OtherAlias { get; set; }

		public override async ValueTask<IValue> Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
		{
			var table = await TableExpressionNode.Evaluate(scope, adapter);
			var otherTable = await OtherTableExpressionNode.Evaluate(scope, adapter);
			return await table.Join(Alias, otherTable, OtherAlias, JoinOnClauses, scope, adapter);
		}

		public override Task<bool> CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
		{
			return Task.FromResult(false);
		}

		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			// Left sides are searched in a context derived from the first table and right sides in
			// one derived from the other table, so swapping a clause's sides changes which table
			// context each side gets.
			return TableExpressionNode.FindAllNodes(context)
				.Concat(OtherTableExpressionNode.FindAllNodes(context))
				.Concat(JoinOnClauses.SelectMany(x => x.Left.FindAllNodes(context.ChildContext(TableExpressionNode))))
				.Concat(JoinOnClauses.SelectMany(x => x.Right.FindAllNodes(context.ChildContext(OtherTableExpressionNode))));
		}

		public override string Description => "inner join clause";
	}
}

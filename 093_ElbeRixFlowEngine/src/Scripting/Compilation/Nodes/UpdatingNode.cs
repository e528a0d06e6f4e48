/*
 * Operand that evaluates a source expression and applies a list of reassignments to the result
 * through the value's Update method. Each reassignment pairs a record literal of new field values
 * with an optional where expression. Node searches cover the delta records in a child context of
 * the source, then the source itself. Translation is never offered.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
	public class UpdatingNode : OperandNode
	{
		public UpdatingNode()
		{
			Reassignments = new List<Reassignment>();
		}

		public OperandNode SourceExpressionNode { get; set; }
		public List<Reassignment> Reassignments { get; set; }

		/// <summary>
		/// Union of field names across all reassignments, with duplicates removed. For example,
		/// deltas setting a, b and b, c give a, b, c. The cast holds because Reassignment is only
		/// built from record literals.
		/// </summary>
		public IEnumerable<string> UpdatedFields => Reassignments
			.Select(r => r.DeltaExpression)
			.Cast<RecordLiteralNode>()
			.SelectMany(n => n.Fields)
			.Select(f => f.Name)
			.Distinct();

		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			// Each delta record is searched in a child context derived from the source expression,
			// and the source is searched last in the outer context.
			return 
				Reassignments.Select(r => r.DeltaExpression as RecordLiteralNode).SelectMany(node => node?.FindAllNodes(context.ChildContext(SourceExpressionNode))) 
				.Concat(SourceExpressionNode.FindAllNodes(context));
		}

		public override async ValueTask<IValue> Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
		{
			// The source is awaited first. Update then receives the reassignments viewed as
			// IRecordReassignment, together with the scope and adapter.
			return await (await SourceExpressionNode.Evaluate(scope, adapter)).Update(Reassignments.Cast<IRecordReassignment>(), scope, adapter);
		}

		public override Task<bool> CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
		{
			return Task.FromResult(false);
		}

		public override string Description => "updating expression";

		public class Reassignment : IRecordReassignment
		{
			internal Reassignment(RecordLiteralNode deltaExpression)
			{
				this.deltaExpression = deltaExpression;
			}

			public ICanBeEvaluated DeltaExpression => deltaExpression;

			public IEnumerable<string> UpdatedFields => deltaExpression.Fields.Select(f => f.Name);
			/// <summary>
			/// Optional filter expression, which is null when unset.
			/// </summary>
			public ICanBeEvaluated WhereExpressionOrNull { get; set; }

			private readonly RecordLiteralNode deltaExpression;
		}
	}
}

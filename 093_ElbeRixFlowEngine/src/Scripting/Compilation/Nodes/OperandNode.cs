/*
 * Base type for expression nodes that can be evaluated, searched for descendant nodes, described
 * and optionally translated. It decides whether a node can be folded to a constant by trying an
 * evaluation against a counting scope. Folding evaluates the node and turns the value back into a
 * node through a reverse adapter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Translation;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
	public abstract class OperandNode : SyntaxTreeNode, ICanBeEvaluated
	{
		public abstract ValueTask<IValue> Evaluate(IExpressionScope scope, ILiteralAdapter adapter);
		public abstract IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context);
		public abstract string Description { get; }
		public abstract Task<bool> CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope);

		public IEnumerable<ContextualizedNode> FindAllNodesAndSelf(ExpressionContext context)
		{
			return this.FindAllNodes(context).And(new ContextualizedNode(this));
		}

		public async Task<bool> CanReduce<T>(IExpressionScope scope, IExpressionTranslator<T> translator)
		{
			if (scope.IsRuntime)
			{
				scope = new RuntimeToDesigntimeScope(scope);
			}

			// The trial scope offers a record variable named "_", shaped like the translator's
			// scope type, over an empty variable space, with the given scope behind it. The node
			// is reducible only when evaluation records no resolves and gives a defined value; any
			// exception means false.
			var countingScope = new CountingExpressionScope(
				new RecordVariableScope(
					new RecordVariable("_", translator.ExpressionScopeType.ComplexContents),
					new WorkflowVariableScope(EmptyVariableSpace.Instance)),
				scope);
			try
			{
				var result = await Evaluate(countingScope, WorkflowVariableLiteralAdapter.Instance);

				return countingScope.NumberOfResolves == 0 && !result.IsUndefined();
			}
			catch
			{
				return false;
			}
		}

		public async Task<OperandNode> Reduce(IExpressionScope scope, ILiteralAdapter adapter, IReverseLiteralAdapter reverseAdapter)
		{
			var value = await Evaluate(scope, adapter);
			return reverseAdapter.CreateNode(value, this);
		}

		/// <summary>
		/// Nodes that do not override this throw, naming themselves by Description, so CanTranslate
		/// should be checked before translating.
		/// </summary>
		public virtual ValueTask<T> Translate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
		{
			throw new ExpressionTranslatorException($"'{Description}'");
		}

		public IEnumerable<string> AllSymbols => FindAllNodes(new ExpressionContext(this)).Select(n => n.Node).OfType<SymbolNode>().Select(n => n.SymbolName);

		public virtual bool IsEmpty => false;
	}
}

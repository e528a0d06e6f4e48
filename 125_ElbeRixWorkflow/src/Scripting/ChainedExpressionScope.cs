/*
 * Resolves variable symbols through a chain of scopes: each level answers for the symbols it holds
 * itself and hands any other symbol to its parent. Subclasses supply only the per-level lookup and
 * the membership test.
 */
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Workflow.Scripting
{
	internal abstract class ChainedExpressionScope : IExpressionScope
	{
		private IExpressionScope parent;
		protected IExpressionScope Parent { get { return this.parent; } }

		public ChainedExpressionScope(IExpressionScope parent)
		{
			this.parent = parent;
		}

		public IValue ResolveVariable(string symbol)
		{
			// A symbol found on this level shadows a symbol with the same name in any parent
			// scope.
			if (!this.HasVariableOnThisLevel(symbol)) return parent.ResolveVariable(symbol);
			return ResolveVariableOnThisLevel(symbol);
		}

		protected abstract IValue ResolveVariableOnThisLevel(string symbol);

		public bool HasVariable(string symbol)
		{
			return this.HasVariableOnThisLevel(symbol) || this.parent.HasVariable(symbol);
		}

		protected abstract bool HasVariableOnThisLevel(string symbol);
	}
}

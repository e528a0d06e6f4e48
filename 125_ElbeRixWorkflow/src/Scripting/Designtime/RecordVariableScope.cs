/*
 * Scope layer that exposes a record variable's members as plain symbols, optionally exposes the
 * whole record under an alias name, and falls back to the parent scope for anything else.
 * Autocomplete lists either the alias alone or every member, followed by the parent's items.
 */
using ElbeRix.Common;
using ElbeRix.Workflow.Variables;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Scripting.Designtime
{
	internal class RecordVariableScope : ChainedExpressionScope, IDesigntimeExpressionScope
	{
		private RecordVariable variable;
		private string alias;

		public RecordVariableScope(RecordVariable variable, IExpressionScope parent, string alias = null)
			: base(parent)
		{
			this.variable = variable;
			this.alias = alias;
		}

		protected override IValue ResolveVariableOnThisLevel(string symbol)
		{
			// The alias wins over a member with the same name. Each lookup builds a new
			// RecordVariable named after the alias that holds the same member variables.
			if (this.alias != null && symbol == this.alias)
			{
				return new WorkflowVariableValue(this.CreateAliasVariable());
			}
			return new WorkflowVariableValue(this.variable.Members[symbol]);
		}

		protected override bool HasVariableOnThisLevel(string symbol)
		{
			if (this.alias != null && symbol == this.alias)
			{
				return true;
			}
			return this.variable.Members.ContainsKey(symbol);
		}

		public IEnumerable<AutoCompleteItem> AutocompleteItems
		{
			get
			{
				if (this.alias != null)
				{
					// The parent must also implement IDesigntimeExpressionScope for this cast to
					// succeed. When an alias is set, members are offered only through the alias.
					return EnumerableEx.One(AutoCompleteItem.CreateVariableItem(this.CreateAliasVariable())).Concat(((IDesigntimeExpressionScope)this.Parent).AutocompleteItems);
				}
				else
				{
					return this.variable.Members.Values.Select(v => AutoCompleteItem.CreateVariableItem(v))
						.Concat(((IDesigntimeExpressionScope)this.Parent).AutocompleteItems);
				}
			}
		}

		private WorkflowVariable CreateAliasVariable()
		{
			return new RecordVariable(this.alias, this.variable.Members.Values);
		}
	}
}

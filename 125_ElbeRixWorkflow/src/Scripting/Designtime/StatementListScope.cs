/*
 * Design-time scope for a statement list. Variables added through AddVariable shadow the parent's,
 * lookups and HasVariable fall through to the parent, and autocomplete lists local variables
 * before the parent's items.
 */
using ElbeRix.Workflow.Variables;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Scripting.Designtime
{
	internal class StatementListScope : IDesigntimeExpressionScope
	{
		IDesigntimeExpressionScope parent;
		WorkflowVariableCollection variables;
		List<UserFunctionValue> functions;

		public StatementListScope(IDesigntimeExpressionScope parent)
		{
			this.parent = parent;
			this.variables = new WorkflowVariableCollection();
		}

		public void AddVariable(WorkflowVariable variable)
		{
			this.variables.Add(variable);
		}

		public IEnumerable<AutoCompleteItem> AutocompleteItems
		{
			get
			{
				return this.variables.Select(v => AutoCompleteItem.CreateVariableItem(v)).Concat(this.parent.AutocompleteItems);
			}
		}

		public IEnumerable<WorkflowVariable> Locals
		{
			get
			{
				return this.variables.AsEnumerable();
			}
		}

		public IValue ResolveVariable(string symbol)
		{
			if(this.variables.ContainsVariable(symbol))
			{
				// Each resolution wraps the stored variable in a new WorkflowVariableValue.
				return new WorkflowVariableValue(this.variables.GetVariable(symbol));
			}
			return this.parent.ResolveVariable(symbol);
		}

		/// <summary>
		/// True when the name is local or is known to any ancestor, matching what ResolveVariable
		/// can find.
		/// </summary>
		public bool HasVariable(string symbol)
		{
			return this.variables.ContainsVariable(symbol) || this.parent.HasVariable(symbol);
		}
	}
}

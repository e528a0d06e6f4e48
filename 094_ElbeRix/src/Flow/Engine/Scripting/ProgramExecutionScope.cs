/*
 * Holds one layer of named values over an optional parent scope; ProgramExecution creates one per
 * block and loop iteration. Lookups search this layer and then the parent chain. Assignments walk
 * up only through ProgramExecutionScope parents.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Runtime;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting
{
	class ProgramExecutionScope : IDesigntimeExpressionScope, IMutableScope
	{
		private readonly IExpressionScope parent;
		private readonly Dictionary<string, IValue> values;
		private readonly bool runtime;

		public ProgramExecutionScope(bool runtime) : this(null, runtime) { }

		public ProgramExecutionScope(IExpressionScope parent, bool runtime)
		{
			this.values = new Dictionary<string, IValue>();
			this.parent = parent;
			this.runtime = runtime;
		}

		public ProgramExecutionScope ChildScope()
		{
			return new ProgramExecutionScope(this, runtime);
		}

		public void AddVariable(string name, IValue value)
		{
			// Dictionary.Add throws ArgumentException if the name already exists in this layer.
			values.Add(name, value);
		}

		public void SetVariable(string name, IValue value)
		{
			// The nearest layer that declared the name is updated. A parent that is not a
			// ProgramExecutionScope, or no parent, ends the search with an exception, even if that
			// parent could resolve the name.
			if (values.ContainsKey(name))
			{
				values[name] = value;
			}
			else if(parent is ProgramExecutionScope)
			{
				(parent as ProgramExecutionScope).SetVariable(name, value);
			}
			else throw new InvalidOperationException(string.Format("The variable '{0}' is not declared", name));
		}

		public IValue ResolveVariable(string symbol)
		{
			if (values.ContainsKey(symbol))
			{
				return values[symbol];
			}
			else if (parent != null)
			{
				return parent.ResolveVariable(symbol);
			}
			else throw new InvalidOperationException(string.Format("There is no variable named '{0}'", symbol));
		}

		public bool HasVariable(string symbol)
		{
			return values.ContainsKey(symbol) || (parent != null && parent.HasVariable(symbol));
		}

		public IFunctionLibrary CreateFunctionLibrary()
		{
			// Runtime layers get runtime functions with a trinket adapter; others get design-time
			// functions with a workflow-variable adapter.
			if (runtime) return new RuntimeFunctions(this, new TrinketLiteralAdapter());
			else return new DesigntimeFunctions(new WorkflowVariableLiteralAdapter(), this);
		}

		public IEnumerable<AutoCompleteItem> AutocompleteItems
		{
			get
			{
				// No autocomplete suggestions come from this scope.
				yield break;
			}
		}

		public bool IsRuntime { get { return runtime; } }

		public IExpressionResolutionContext ResolutionContext { get { return Monads.Return(parent, s => s.ResolutionContext, DefaultResolutionContext.Get()); } }
		public IComplexContents Expectation { get { return Monads.IfNotNull(parent, p => p.Expectation); } }
	}
}

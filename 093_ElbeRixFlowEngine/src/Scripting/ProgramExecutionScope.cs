/*
 * A chain of variable scopes for script programs, where each scope holds its own name-to-value map
 * and passes unknown names on to a parent. AddVariable declares a name on the current level,
 * SetVariable updates the nearest level that declared it, and lookups walk outward through the
 * parents. The runtime flag is passed on to every child scope and decides whether the function
 * library, built on first use, is the runtime or the designtime one.
 */
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Runtime;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Scripting
{
	public class ProgramExecutionScope : IDesigntimeExpressionScope, IMutableScope
	{
		private readonly IExpressionScope parent;
		private readonly Dictionary<string, IValue> values = new Dictionary<string, IValue>();
		private readonly bool runtime;
		private IFunctionLibrary _functions;

		public ProgramExecutionScope(bool runtime) : this(parent: null, runtime) { }

		public ProgramExecutionScope(IExpressionScope parent, bool runtime)
		{
			this.parent = parent;
			this.runtime = runtime;
		}

		public ProgramExecutionScope ChildScope() => new ProgramExecutionScope(parent: this, runtime);

		public void AddVariable(string name, IValue value)
		{
			// Dictionary.Add throws on a duplicate name, so a name can be declared only once per
			// level; shadowing a name needs a ChildScope.
			values.Add(name, value);
		}


		public void SetVariable(string name, IValue value)
		{
			if (values.ContainsKey(name))
			{
				values[name] = value;
			}
			else if (parent is ProgramExecutionScope parentScope)
			{
				parentScope.SetVariable(name, value);
			}
			else
			{
				throw new InvalidOperationException($"The variable '{name}' is not declared");
			}
		}



		public async ValueTask<IValue> ResolveVariable(string symbol)
		{
			if (values.TryGetValue(symbol, out var variable))
			{
				return variable;
			}
			else if (parent != null)
			{
				return await parent.ResolveVariable(symbol);
			}
			else
			{
				throw new InvalidOperationException($"There is no variable named '{symbol}'");
			}
		}

		public bool HasVariable(string symbol)
		{
			return values.ContainsKey(symbol) || (parent != null && parent.HasVariable(symbol));
		}

		public bool HasVariableInProgramScope(string symbol)
		{
			// Unlike HasVariable, this stops at the first parent that is not a
			// ProgramExecutionScope.
			return values.ContainsKey(symbol) || (parent is ProgramExecutionScope pes && pes.HasVariableInProgramScope(symbol));
		}

		/// <summary>
		/// Built once and cached in _functions, so later calls return the same instance.
		/// </summary>
		public IFunctionLibrary CreateFunctionLibrary() =>
			_functions ??
			(this._functions = runtime ? new RuntimeFunctions(scope: this, trinketLiteralAdapter: TrinketLiteralAdapter.Instance) :
				new DesigntimeFunctions(adapter: WorkflowVariableLiteralAdapter.Instance, scope: this));

		public IMaybe<TypeValue> ResolveType(string typeName)
		{
			if (values.TryGetValue(typeName, out var value) && value is TypeValue tv)
			{
				return tv.ToSome();
			}

			return parent.ToMaybe().Bind(scope => scope.ResolveType(typeName));
		}

		public IEnumerable<AutoCompleteItem> AutocompleteItems { get { yield break; } }

		public bool IsRuntime => runtime;

		public IExpressionResolutionContext ResolutionContext => parent.Return(s => s.ResolutionContext, DefaultResolutionContext.Get());

		public IComplexContents Expectation => parent.IfNotNull(p => p.Expectation);

	}
}

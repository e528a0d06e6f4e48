/*
 * Wraps one FlowScript source string and compiles it lazily, on first use by any evaluating or
 * inspecting member, reusing the result afterwards. Runtime evaluation runs the compiled
 * expression over a trinket space and requires a TrinketValueObject result. Design-time Check
 * evaluates the same tree over workflow variable descriptions, optionally inside the row scope of
 * a table variable. Check caches the returned variable and the resolved variables. The Try members
 * reuse those caches, or run Check and swallow its errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using ElbeRix.Framework.Util;
using ElbeRix.Framework;

using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Runtime;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Translation;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Scripting
{
	public class FlowScriptExpression
	{
		public string Code { get; private set; }
		/// <summary>
		/// Only the first token is inspected, so any name whose first token is a reserved token
		/// type returns true. If the tokenizer yields no tokens, First throws.
		/// </summary>
		public static bool IsReservedKeyword(string name)
		{
			var tokenizer = new Tokenizer();
			var tokens = tokenizer.Tokenize(name);
			var firstToken = tokens.First();
			return firstToken.IsReservedTokenType;
		}

		public FlowScriptExpression(string code)
		{
			if (code == null) throw new ArgumentNullException("code");

			Code = code;
		}

		/// <summary>
		/// Leaves Code null, since only the other constructor sets it.
		/// </summary>
		public FlowScriptExpression()
		{}

		public Trinket Evaluate(ITrinketSpace trinkets)
		{
			var r = EvaluateToTrinketValueObject(trinkets);
			return r.Trinket;
		}

		internal T Translate<T>(IExpressionTranslator<T> translator, ITrinketSpace trinkets)
		{
			CompileIfNeeded();
			T r = compiledExpression.ExpressionNode.Translate<T>(translator, new TrinketExpressionScope(trinkets));
			return r;
		}

		public bool EvaluateTruthiness(ITrinketSpace trinkets)
		{
			var r = EvaluateToTrinketValueObject(trinkets);
			return r.IsTruthy;
		}

		internal ICanBeEvaluated Evaluator
		{
			get
			{
				CompileIfNeeded();
				return compiledExpression.ExpressionNode;
			}
		}

		/// <summary>
		/// These two fields are filled only by a successful Check. The Try methods treat non-null
		/// values as already checked.
		/// </summary>
		private WorkflowVariable returnVariable;
		/// <summary>
		/// Stays null until CompileIfNeeded runs and is then reused for every later call.
		/// </summary>
		private CompiledExpression compiledExpression;
		private List<WorkflowVariable> resolvedVariables;

		private TrinketValueObject EvaluateToTrinketValueObject(ITrinketSpace trinkets)
		{
			var scope = new TrinketExpressionScope(trinkets);
			var adapter = new TrinketLiteralAdapter();
			CompileIfNeeded();
			IValue result = compiledExpression.Evaluate(scope, adapter);
			// Both undefined and non-trinket results are reported as syntax errors instead of
			// being returned.
			if (result is UndefinedValue)
				throw new SyntaxException("The result of the expression is undefined");

			if (result is TrinketValueObject == false)
				throw new SyntaxException("Unexpected return value");

			return ((TrinketValueObject)result);
		}

		public IEnumerable<string> FindAllValueSymbols()
		{
			// A failure while compiling or building the query yields an empty sequence. The
			// library filter itself runs lazily, when the caller enumerates the result.
			try
			{
				CompileIfNeeded();

				var adapter = new WorkflowVariableLiteralAdapter();
				var baseScope = new WorkflowVariableScope(WorkflowVariableCollection.Empty());
				var library = new DesigntimeFunctions(adapter, baseScope);
				return compiledExpression.FindAllSymbolNames()
					.Where(n => !library.HasFunction(n));
			}
			catch
			{
				return Enumerable.Empty<string>();
			}
		}

		public void Check(IVariableSpace variableSpace, VariableUsage scopeVariable)
		{
			var scope = new WorkflowVariableScope(variableSpace);
			var wvAdapter = new WorkflowVariableLiteralAdapter();
			IDesigntimeExpressionScope workingScope = scope;
			CompileIfNeeded();

			// A scope variable must be a resolvable table. The expression is then evaluated inside
			// that table's row scope, chained to the plain variable scope.
			if (scopeVariable != null)
			{
				if (scopeVariable.ExpectedType != WorkflowVariable.VariableType.Table)
					throw new FlowScriptExpressionException("Only recordset scopes are supported.");

				if (!variableSpace.CanResolve(scopeVariable))
					throw new FlowScriptExpressionException(string.Format("Cannot find record set variable '{0}'", scopeVariable));

				var rowScopeVariable = variableSpace.Resolve<TableVariable>(scopeVariable);
				workingScope = new TableVariableRowScope(rowScopeVariable, scope);
			}
			IValue value = compiledExpression.Evaluate(workingScope, wvAdapter);
			Debug.Assert(value != null);

			if (value is UndefinedValue)
				throw new FlowScriptExpressionException("The result of the expression is undefined");

			// On the design-time path, a result that is not undefined carries the variable
			// describing the expression's type.
			var v = (value as WorkflowVariableValue).Variable;
			if (v is TupleVariable)
				throw new FlowScriptExpressionException("The result of an expression cannot be a tuple.");

			returnVariable = v;

			// Read from the base scope after evaluation, so it lists the variables looked up
			// through it.
			resolvedVariables = scope.ResolvedVariables.ToList();
		}

		public void Check(IVariableSpace variableSpace)
		{
			Check(variableSpace, null);
		}

		public WorkflowVariable ReturnVariable
		{
			get { return returnVariable; }
		}

		public WorkflowVariable TryGetReturnVariableOrNull(IVariableSpace variableSpace)
		{
			if (returnVariable != null)
				return returnVariable;
			
			// A failing check is swallowed and leaves the result null. Once a check has succeeded,
			// its result is returned even for a different variable space.
			try { Check(variableSpace); }
			catch { }
			return returnVariable;
		}

		public IEnumerable<WorkflowVariable> TryGetResolvedVariablesOrEmpty(IVariableSpace variableSpace)
		{
			return TryGetResolvedVariablesOrEmpty(variableSpace, null);
		}

		public IEnumerable<WorkflowVariable> TryGetResolvedVariablesOrEmpty(IVariableSpace variableSpace, VariableUsage scopeVariable)
		{
			// Once filled, the cache is returned regardless of the variableSpace or scopeVariable
			// passed.
			if (resolvedVariables != null)
				return resolvedVariables;

			try { Check(variableSpace, scopeVariable); }
			catch { }
			return resolvedVariables ?? Enumerable.Empty<WorkflowVariable>();
		}

		public bool IsSingleVariable
		{
			get
			{
				CompileIfNeeded();
				return compiledExpression.ExpressionNode.IsSingleVariable;
			}
		}

		private void CompileIfNeeded()
		{
			if (compiledExpression == null)
			{
				compiledExpression = new ExpressionParser().CompileExpression(Code);
				// Optimization runs once, in place on the new tree, before any caller uses it.
				Optimization.Optimizer.OptimizeExpression(compiledExpression.ExpressionNode);
			}
		}
	}

	public class FlowScriptExpressionException : Exception
	{
		public FlowScriptExpressionException(string message) : base(message)
		{ }
	}
}

/*
 * Operand that names a symbol and evaluates it by lookup, in this order: a scope variable, then a
 * function from the scope's function library, then the literals nil, true and false. Any other
 * name throws VariableNotResolvedException. CanEvaluate runs the same checks but returns a boolean
 * instead of throwing. Translation passes the name straight to the translator. It is reported
 * possible only when the translator's scope type lists the name as a member.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
	public class SymbolNode : OperandNode, ICanBeEvaluated
	{
		public SymbolNode(string variableName)
		{
			SymbolName = variableName;
		}

		public string SymbolName { get; private set; }

		internal static bool CanEvaluate(string symbol, IExpressionScope scope)
		{
			return scope.HasVariable(symbol) || scope.CreateFunctionLibrary().HasFunction(symbol) || symbol == "nil" || symbol == "true" || symbol == "false";
		}

		public override Task<bool> CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
		{
			return Task.FromResult(translator.ExpressionScopeType.ComplexContents.Members.ContainsKey(SymbolName));
		}

		internal static async ValueTask<IValue> EvaluateSymbol(string symbol, IExpressionScope scope, ILiteralAdapter adapter)
		{
			// Order matters here. A variable or function named nil, true or false shadows the
			// literal, because variables and functions are checked first.
			if (scope.HasVariable(symbol))
			{
				return await scope.ResolveVariable(symbol);
			}

			// A fresh function library is created from the scope on each lookup that reaches this
			// point.
			var library = scope.CreateFunctionLibrary();
			if (library.HasFunction(symbol))
			{
				return library.GetFunctionValue(symbol);
			}

			if (symbol == "nil")
			{
				// nil evaluates to a NilComparisonValue built on the adapter, rather than to a
				// value the adapter supplies directly.
				return new NilComparisonValue(adapter);
			}
			else if (symbol == "true")
			{
				return adapter.TrueValue;
			}
			else if (symbol == "false")
			{
				return adapter.FalseValue;
			}

			throw new VariableNotResolvedException(symbol);
		}

		public override ValueTask<IValue> Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
		{
			return EvaluateSymbol(SymbolName, scope, adapter);
		}

		public override ValueTask<T> Translate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
		{
			return new ValueTask<T>(translator.Symbol(SymbolName));
		}

		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			yield break;
		}

		public override string Description => "symbol";

		public override string ToString()
		{
			return "SymbolNode: " + SymbolName;
		}
	}
}

/*
 * Runs a call in three steps. The callee expression must evaluate to a function value, and the
 * arguments are then evaluated in order. If the function is generic, it is specialized from the
 * argument values before the call. Translation takes a separate path that accepts only a callee
 * made of one symbol the translator supports by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
	public class FunctionCallNode : OperandNode
	{
		public ExpressionNode FunctionExpression { get; set; }
		public List<OperandNode> ParameterNodes { get; set; }

		public override async ValueTask<IValue> Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
		{
			var function = await FunctionExpression.Evaluate(scope, adapter);
			if (!(function is FunctionValue functionValue))
			{
				throw new Exception("The expression does not return a function");
			}

			// SelectAwait evaluates the arguments one after another in list order, and only after
			// the callee, so their evaluation happens left to right.
			var parameters = await ParameterNodes
				.ToAsyncEnumerable()
				.SelectAwait(n => n.Evaluate(scope, adapter))
				.ToArrayAsync();
			if (functionValue.IsGeneric)
			{
				functionValue = await InferTypeParametersIfPossible(functionValue, parameters, !scope.IsRuntime);
			}

			// Inference returns the function unchanged when some generic type argument name is not
			// the type name of any parameter, so such a call fails here.
			if (functionValue.IsGeneric)
			{
				throw new SyntaxException("Generic functions must be specialized before calling.");
			}

			return await functionValue.Call(parameters, scope, adapter);
		}

		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			return FunctionExpression.FindAllNodes(context).Concat(ParameterNodes.SelectMany(p => p.FindAllNodes(context)));
		}

		public override async Task<bool> CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
		{
			// The && chain stops early, so the argument nodes are checked only once the callee is
			// known to be a supported named function.
			return FunctionExpression.HasSingleChild<SymbolNode>()
			       && translator.SupportsFunction(FunctionExpression.GetSingleChild<SymbolNode>().SymbolName)
			       && (await ParameterNodes.SelectAsync(p => p.CanTranslate(translator, scope))).All(p => p);
		}

		public override async ValueTask<T> Translate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
		{
			if (!FunctionExpression.HasSingleChild<SymbolNode>())
				throw new ExpressionTranslatorException("Implicit or generic functions");

			var functionName = FunctionExpression.GetSingleChild<SymbolNode>().SymbolName;

			var parameters = await ParameterNodes.SelectAsyncValue(n => n.Translate(translator, scope));

			return translator.FunctionCall(functionName, parameters);
		}

		/// <summary>
		/// Maps each generic type argument name to a type taken from the matching arguments. For
		/// example, with parameters (a: T, b: T) and two record arguments, both arguments are
		/// described as variables. Outside runtime they must be complex and equal, and T then
		/// becomes a TypeValue built from that record's complex contents.
		/// </summary>
		private static async Task<FunctionValue> InferTypeParametersIfPossible(FunctionValue function, IReadOnlyList<IValue> parameters, bool strictCheck)
		{
			var parameterTypeNames = function.Signature.AllParameterTypeNames();
			if(function.GenericTypeArgumentNames.All(a => parameterTypeNames.Contains(a)))
			{
				var templates =
					await function.Signature.AllParameterIndexes()
						.Where(function.IsGenericParameter)
						.SelectAsync(async i =>
						{
							var typeName = function.Signature.GetParameterTypeNameOrNull(i);
							var template = await DescribeValue(parameters[i]);
							return (typeName, template);
						});
				var list = templates.ToList();
				// strictCheck is true only when the scope is not at runtime. At runtime,
				// non-complex templates and differing templates for one type name are not rejected
				// here.
				if (strictCheck)
				{
					if (!list.All(t => t.template.IsComplex()))
						throw new SyntaxException("All generic parameters must be non-simple.");

					var inconsistentName =
						list.Select(t => t.typeName).Distinct()
							.FirstOrDefault(n =>
								!WorkflowVariable.AreAllVariablesEqual(list.Where(t => t.typeName == n).Select(t => t.template)));

					if (inconsistentName != null)
						throw new SyntaxException($"Ambiguous specification of type argument '{inconsistentName}'");
				}

				// Only one template per type name is kept, so a name used by several parameters
				// yields a single type.
				var dict = list.Distinct(t => t.typeName)
					.ToDictionary(t => t.typeName, t => new TypeValue(t.typeName, t.template.AsComplex().ComplexContents));

				var args = function.GenericTypeArgumentNames.Select(t => dict[t]);

				return function.Specialize(args) as FunctionValue;
			}
			else
			{
				return function; // Nothing is to be inferred!
			}
		}

		/// <summary>
		/// Turns an argument into a variable that describes its shape. A variable value is used as
		/// it is, a trinket is converted under the name "_", and anything else raises a
		/// SyntaxException.
		/// </summary>
		private static async Task<WorkflowVariable> DescribeValue(IValue value)
		{
			if (value.IsVariable())
			{
				return value.AsVariable().Variable;
			}
			if (value.IsTrinket())
			{
				var trinket = value.AsTrinket();
				return await trinket.Trinket.ToVariable("_");
			}

			throw new SyntaxException("Expected a value.");
		}

		public override string Description => "function call";
	}
}

/*
 * Represents a function literal that evaluates to a user function value wrapping this node. It
 * never reports itself as translatable, and node searches see only its body statements, not its
 * arguments or return type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
	public class FunctionDeclarationNode : OperandNode
	{
		private UserFunctionValue _cached;

		public List<TypeDefinitionNode.Field> Arguments { get; set; }
		public List<StatementNode> Body { get; set; }
		public List<string> GenericArgumentNames { get; set; }
		public TypeDefinitionNode.Field ExplicitReturnTypeOrNull { get; set; }
		public string Name { get; set; }

		public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
		{
			return Body.SelectMany(s => s.FindAllNodes(context));
		}

		public override ValueTask<IValue> Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
		{
			// The value is built on the first evaluation and reused afterwards, so every
			// evaluation of this node yields the same function object.
			if (_cached == null)
			{
				_cached = new UserFunctionValue(this);
			}

			return new(_cached);
		}

		public override Task<bool> CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
		{
			return Task.FromResult(false);
		}

		public override string Description => "function declaration";
	}
}

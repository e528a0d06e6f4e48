/*
 * Represents a user-defined function in the syntax tree. Evaluating it yields a UserFunctionValue
 * built from this node, created on the first evaluation and reused afterwards. The node is never
 * translatable.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
	/// <summary>
	/// User function specified by ElbeRix.Flow.Engine.Scripting language in
	/// code. Provides access point at run-time to evaluate body of function.
	/// </summary>
    internal class FunctionDeclarationNode : OperandNode
    {
        public List<TypeDefinitionNode.Field> Arguments { get; set; }
        public List<StatementNode> Body { get; set; }
        public List<string> GenericArgumentNames { get; set; }
        public TypeDefinitionNode.Field ExplicitReturnTypeOrNull { get; set; }
        public string Name { get; set; }

	    /// <summary>
	    /// Filled by the first Evaluate call; later calls return this same instance whatever scope
	    /// and adapter they pass.
	    /// </summary>
	    private UserFunctionValue _cached = null;

	    public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
	    {
		    // Defers entirely to the base implementation, without visiting Arguments or Body here.
		    return base.FindAllNodes(context);
	    }

	    public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
	    {
			if (_cached == null)
				_cached = new UserFunctionValue(this);
		    return _cached;
		}

	    public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
		{
			// Untranslateable
			return false;
		}

        public override string Description
        {
            get { return "function declaration"; }
        }
	    
    }
}

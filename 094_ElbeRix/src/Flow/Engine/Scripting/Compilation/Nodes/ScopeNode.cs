/*
 * Evaluates a head expression, turns its value into a nested scope layered on the caller's scope,
 * and runs the statement list inside that scope, returning whatever the program execution yields.
 * Node searches find nothing inside it and it declines translation, so it can only be evaluated.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
    internal class ScopeNode : OperandNode
    {
        public ScopeNode()
        {
            Statements = new List<StatementNode>();
        }

        public OperandNode Head { get; set; }
        public List<StatementNode> Statements { get; set; }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            IValue headValue = Head.Evaluate(scope, adapter);
            // A null head value cannot produce a scope, so evaluation stops with a token-less
            // syntax error instead of a null dereference at CreateScope.
            if (headValue == null) throw new SyntaxException("Cannot evaluate scope head expression.");
            IExpressionScope scopedScope = headValue.CreateScope(scope);

            ProgramExecution execution = new ProgramExecution(Statements, scopedScope, adapter);
            return execution.Execute();
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            yield break;
        }

        public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return false;
        }

        public override string Description { get { return "scope-expression"; } }
    }
}

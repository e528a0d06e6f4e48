/*
 * Runs a block of statements inside a scope opened by a head value: Evaluate evaluates Head, asks
 * the result to create a child of the current scope, and executes Statements there as a
 * ProgramExecution whose result becomes the node's value.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Translation;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program;
using System.Linq;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
    public class ScopeNode : OperandNode
    {
        public ScopeNode()
        {
            this.Statements = new List<StatementNode>();
        }

        public OperandNode Head { get; set; }

        public List<StatementNode> Statements { get; set; }

        public override async ValueTask<IValue> Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            var head = await Head.Evaluate(scope, adapter);
            // A null head is reported as a SyntaxException instead of failing on CreateScope.
            if (head == null)
            {
                throw new SyntaxException("Cannot evaluate scope head expression.");
            }
            var childScope = head.CreateScope(scope);
            var execution = new ProgramExecution(this.Statements, childScope, adapter);
            return await execution.Execute();
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // The head node itself comes first, then nodes inside it, then statement nodes in a
            // child context of the head, matching the child scope the statements run in at
            // evaluation.
            return new ContextualizedNode(this.Head).Yield().Concat(Head.FindAllNodes(context))
                .Concat(this.Statements.SelectMany(s => s.FindAllNodes(context.ChildContext(this.Head))));
        }

        public override Task<bool> CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return Task.FromResult(false);
        }

        public override string Description
        {
            get { return "scope-expression"; }
        }
    }
}

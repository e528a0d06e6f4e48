/*
 * Statement that holds the expression whose value is returned.
 */
namespace ElbeRix.Workflow.Scripting.Compilation.Nodes.Program
{
    internal class ReturnStatementNode : StatementNode
    {
        public ExpressionNode ReturnValue { get; set; }
    }
}

/*
 * Statement that holds the expression giving an error.
 */
namespace ElbeRix.Workflow.Scripting.Compilation.Nodes.Program
{
    internal class ErrorStatementNode : StatementNode
    {
        public ExpressionNode ErrorExpression { get; set; }
    }
}

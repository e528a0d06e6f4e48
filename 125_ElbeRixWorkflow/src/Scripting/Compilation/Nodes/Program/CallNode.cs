/*
 * Statement that wraps a function call node, so a call can stand on its own.
 */
namespace ElbeRix.Workflow.Scripting.Compilation.Nodes.Program
{
    internal class CallNode : StatementNode
    {
        public FunctionCallNode FunctionCall { get; set; }
    }
}

/*
 * Statement node with no data; its type alone identifies it.
 */
namespace ElbeRix.Workflow.Scripting.Compilation.Nodes.Program
{
    internal class ContinueStatementNode : StatementNode
    {
    }
}

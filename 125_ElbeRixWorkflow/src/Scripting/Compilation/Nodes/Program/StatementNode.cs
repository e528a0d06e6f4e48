/*
 * Abstract base for all statement nodes; it declares no members.
 */
namespace ElbeRix.Workflow.Scripting.Compilation.Nodes.Program
{
    internal abstract class StatementNode
    {
    }
}

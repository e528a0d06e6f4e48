/*
 * Statement that assigns the value of an expression to a named variable.
 */
namespace ElbeRix.Workflow.Scripting.Compilation.Nodes.Program
{
    internal class AssignmentStatementNode : StatementNode
    {
        public string VariableName { get; set; }
        public ExpressionNode Expression { get; set; }
    }
}

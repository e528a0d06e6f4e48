/*
 * Statement that declares a named variable, initialised from an expression.
 */
namespace ElbeRix.Workflow.Scripting.Compilation.Nodes.Program
{
    internal class DeclarationStatementNode : StatementNode
    {
        public string VariableName { get; set; }
        public ExpressionNode Expression { get; set; }
    }
}

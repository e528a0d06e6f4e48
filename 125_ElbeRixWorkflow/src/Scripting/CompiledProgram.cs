using ElbeRix.Workflow.Scripting.Compilation.Nodes.Program;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Scripting
{
    /// <summary>
    /// A parsed program checked for return paths.
    /// </summary>
    internal class CompiledProgram
    {
        public IReadOnlyList<StatementNode> Statements { get; set; }

        /// <summary>
        /// Checks whether each code path ends in a return value. It is a prerequisite
        /// for any user defined function that it always returns a value. The only way
        /// to return a value is the "return" statement.
        /// </summary>
        private bool DoAllPathsReturnSomething(IEnumerable<StatementNode> statements)
        {
            // True when a return sits at this level, or when some conditional at this level
            // returns on every prong.
            return ContainsReturnStatement(statements) ||
                statements.OfType<ConditionalBlockNode>()
                    .Any(c => DoAllProngsReturnSomething(c));
        }

        /// <summary>
        /// This method checks whether each prong of a conditional block
        /// returns a value.
        /// </summary>
        private bool DoAllProngsReturnSomething(ConditionalBlockNode conditionalBlock)
        {
            // A missing Else fails the check, since the path that skips all conditions would then
            // return nothing.
            return DoAllPathsReturnSomething(conditionalBlock.If.Then) &&
                conditionalBlock.ElseIf.All(e => DoAllPathsReturnSomething(e.Then)) &&
                conditionalBlock.Else != null &&
                DoAllPathsReturnSomething(conditionalBlock.Else.Then);
        }

        /// <summary>
        /// This method checks whether the given statements contains
        /// top level return statements.
        /// </summary>
        private static bool ContainsReturnStatement(IEnumerable<StatementNode> statements)
        {
            // Only top-level statements count; a return inside a loop body is not seen here.
            return statements.Any(
                s => s is ReturnStatementNode);
        }
    }
}

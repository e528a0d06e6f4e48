/*
 * Pairs a design-time error message with the statement node it concerns; only the message is
 * public, while construction and the node stay internal.
 */
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program;

namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
    public class SimulationError
    {
        internal SimulationError(string errorMessage, StatementNode node)
        {
            this.Node = node;
            this.ErrorMessage = errorMessage;
        }

        internal StatementNode Node { get; private set; }

        public string ErrorMessage { get; private set; }
    }
}

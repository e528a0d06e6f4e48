namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
    using Compilation.Nodes.Program;

    /// <summary>
    /// A representation of errors in a program simulation.
    /// </summary>
    /// <remarks>
    /// This only shows up when someone attempts to validate a program, such as in the Flow Designer.
    /// </remarks>
    public class SimulationError
    {
        /// <summary>
        /// Initialize a program simulation error.
        /// </summary>
        /// <param name="errorMessage">A message explaining the error that occurred.</param>
        /// <param name="node">The location where the error occurred.</param>
        internal SimulationError(string errorMessage, StatementNode node)
        {
            // The node is kept so the designer can place the message on the statement that caused
            // it.
            Node = node;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// The location where the error occurred on the script.
        /// </summary>
        internal StatementNode Node { get; private set; }

        /// <summary>
        /// A message explaining the error that occurred while compiling the statement.
        /// </summary>
        public string ErrorMessage { get; private set; }
    }
}

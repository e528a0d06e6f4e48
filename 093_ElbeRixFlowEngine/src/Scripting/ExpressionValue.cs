using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// Represents a value that cannot be resolved, and has to be evaluated over.
    /// </summary>
    internal class ExpressionValue : UndefinedValue
    {
        /// <summary>
        /// Gets or sets the expression to evaluate.
        /// </summary>
        public ExpressionNode Expression { get; set; }
    }
}

using System.Collections.Generic;

namespace ElbeRix.Workflow.Variables
{
    /// <summary>
    /// A text with embedded script expressions.
    /// </summary>
    public interface IVariableString
    {
        /// <summary>
        /// The symbols the expressions use, without built-in function names.
        /// </summary>
        IEnumerable<string> AllSymbols { get; }

        /// <summary>
        /// The variables the checked expressions refer to.
        /// </summary>
        IEnumerable<WorkflowVariableReference> VariableReferences { get; }
    }
}

/*
 * Abstract base giving derived contexts a design-time scope and a sequence of workflow variables.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Scripting.Designtime.CodeSensorContext
{
    internal abstract class CodeSensorContextBase
    {
        /// <summary>
        /// Nothing here or in the derived constructors assigns these, so callers set them after
        /// creating a context.
        /// </summary>
        public IDesigntimeExpressionScope Scope { get; set; }
        public IEnumerable<WorkflowVariable> ExpectedMembersOrNull { get; set; }
    }
}

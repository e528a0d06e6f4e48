/*
 * Holds what all sensor contexts share: a design-time scope and an optional sequence of expected
 * member variables, both set by callers.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Scripting.Designtime.CodeSensorContext
{
    abstract class CodeSensorContextBase
    {
        public IDesigntimeExpressionScope Scope { get; set; }

        public IEnumerable<WorkflowVariable> ExpectedMembersOrNull { get; set; }
    }
}

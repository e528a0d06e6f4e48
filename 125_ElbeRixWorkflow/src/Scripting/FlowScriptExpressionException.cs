/*
 * Raised by expression checking when a scope or result is rejected.
 */
using System;

namespace ElbeRix.Workflow.Scripting
{
    public class FlowScriptExpressionException : Exception
    {
        public FlowScriptExpressionException(string message) : base(message)
        {
        }
    }
}

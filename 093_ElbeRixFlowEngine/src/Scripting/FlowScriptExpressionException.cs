/*
 * Message-only exception thrown by FlowScriptExpression.Check for invalid scope variables or
 * results.
 */
using ElbeRix.Flow.Engine.Scripting.Compilation;
using System;

namespace ElbeRix.Flow.Engine.Scripting
{
    public class FlowScriptExpressionException : Exception
    {
        public FlowScriptExpressionException(string message) : base(message)
        {
            
        }
    }
}

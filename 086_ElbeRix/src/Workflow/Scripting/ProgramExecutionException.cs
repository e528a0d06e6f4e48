/*
 * Reports a failed script run using the message that the script's error statement supplied.
 */
using System;

namespace ElbeRix.Workflow.Scripting
{
    public class ProgramExecutionException : Exception
    {
        public ProgramExecutionException(string message)
            : base(message)
        {
        }
    }
}

/*
 * Signals a failed workflow run, carrying only a text message.
 */
using System;

namespace ElbeRix.Flow.DistributedSystem.Core
{
    internal class WorkflowExecutionException : Exception
    {
        public WorkflowExecutionException(string message) : base(message)
        {

        }
    }
}

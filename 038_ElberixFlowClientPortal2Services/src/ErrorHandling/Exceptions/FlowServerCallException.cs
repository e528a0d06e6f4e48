/*
 * Exception that carries a Flow server failure reason next to its message. ResponseValidator
 * throws it, and FlowServerCallChecker picks the HTTP status from that reason.
 */
using System;
using Elberix.Flow.Client.Portal2.Server.Communication.Failures;

namespace Elberix.Flow.Client.Portal2.Services.ErrorHandling.Exceptions
{
    public class FlowServerCallException : Exception
    {
        public FlowServerFailureReason FlowServerFailureReason;

        public FlowServerCallException(FlowServerFailureReason flowServerFailureReason, string message) : base(message)
        {
            this.FlowServerFailureReason = flowServerFailureReason;
        }
    }
}

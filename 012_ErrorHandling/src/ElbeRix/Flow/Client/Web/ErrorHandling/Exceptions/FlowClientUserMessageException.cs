/*
 * Exception carrying a user-facing message plus flags and texts. Its checker reads only the two
 * sitting flags, DetailText and TechnicalInfo; the other flags have no effect on the mapped
 * status.
 */
namespace Elberix.Flow.Client.Web.ErrorHandling.Exceptions
{
    using System;

    public class FlowClientUserMessageException : Exception
    {
        public FlowClientUserMessageException(string message,Exception inner)
            : base(message, inner)
        {
        }

        public FlowClientUserMessageException(string message) :
            base(message, null)
        {
        }

        public bool IsUserError { get; set; }
        public bool IsNetworkError { get; set; }
        public bool IsServerFailureError { get; set; }
        public bool IsInactiveSittingError { get; set; }
        public bool IsInvalidSittingError { get; set; }
        public string DetailText { get; set; }
        public string TechnicalInfo { get; set; }
    }
}

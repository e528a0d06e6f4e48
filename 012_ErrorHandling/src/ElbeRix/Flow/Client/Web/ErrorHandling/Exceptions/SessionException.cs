/*
 * Exception for session problems whose Level decides the status CheckForSessionException assigns.
 */
namespace Elberix.Flow.Client.Web.ErrorHandling.Exceptions
{
    using System;

    public class SessionException : Exception
    {
        public SessionExceptionLevel Level { get; }

        public SessionException(SessionExceptionLevel level, string message = null) : base(ComposeMessage(level, message))
        {
            Level = level;
        }

        /// <summary>
        /// This runs before the base constructor, so a null, empty or whitespace message is
        /// replaced. InvalidSitting gets the log-in text; any other level, including
        /// InactiveSitting, gets the take-back text.
        /// </summary>
        private static string ComposeMessage(SessionExceptionLevel level, string message = null)
        {
            if (!string.IsNullOrWhiteSpace(message))
            {
                return message;
            }
            
            return level == SessionExceptionLevel.InvalidSitting
                ? "The session is no longer valid. You must log in again."
                : "The sitting is no longer active. You must take back the session.";
        }
    }
}

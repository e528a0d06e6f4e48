/*
 * An exception carrying a session failure level, with a default message chosen by that level when
 * no message is given.
 */
using System;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Client
{
    public class SessionException : Exception
    {
        public SessionException(SessionExceptionLevel level, string message = null) : base(ComposeMessage(level, message))
        {
            Level = level;
        }

        public SessionExceptionLevel Level { get; }

        private static string ComposeMessage(SessionExceptionLevel level, string message = null)
        {
            // A null, empty or whitespace message falls back to a default: InvalidSitting gets the
            // sign-in text, and every other level gets the take-back text.
            return !string.IsNullOrWhiteSpace(message)
                ? message
                : level == SessionExceptionLevel.InvalidSitting
                    ? @"The session is no longer valid. You must sign in again."
                    : @"The sitting is no longer active. You must take back the session.";
        }
    }
}

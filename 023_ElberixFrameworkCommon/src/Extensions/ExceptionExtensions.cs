namespace Elberix.Framework.Common.Extensions
{
    using System;

    /// <summary>
    /// Exception extensions.
    /// </summary>
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Print the exception stacktrace with a InnerException separator.
        /// </summary>
        /// <param name="exception">Exception</param>
        /// <returns>String with exceptions separated.</returns>
        public static string AllMessages(this Exception exception)
        {
            // The default separator is Environment.NewLine, so output differs between platforms.
            return AllMessages(exception, Environment.NewLine);
        }

        /// <summary>
        /// Print the exception stacktrace with a custom InnerException separator.
        /// </summary>
        /// <param name="exception">Exception</param>
        /// <param name="innerMessageSeparator">String used to separate InnerExceptions messages.</param>
        /// <returns>String with exceptions separated.</returns>
        public static string AllMessages(this Exception exception, string innerMessageSeparator)
        {
            // The outer message comes first and inner ones follow from outermost to innermost. An
            // exception that was never thrown has a null StackTrace, giving "message at ".
            var messages = exception.Message + " at " + exception.StackTrace;
            // The loop steps through the parent so each pass reads its InnerException. It stops at
            // the innermost exception.
            for (var inner = exception; inner.InnerException != null; inner = inner.InnerException)
            {
                var message = inner.InnerException.Message + " at " + inner.InnerException.StackTrace;
                messages += innerMessageSeparator + "InnerException: " + message;
            }
            return messages;
        }
    }
}

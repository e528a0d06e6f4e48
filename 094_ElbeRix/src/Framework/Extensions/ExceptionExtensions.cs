using System;

namespace ElbeRix.Framework.Extensions
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Converts exception object and all inner exceptions if there are any to a log friendly string representation.
        /// 
        /// This method contains manually built log regularities for exceptions.
        /// This was done because ErrorMessage.ToString() was not as detailed and stack traces were missing.
        /// </summary>
        /// <param name="exception"></param>
        /// <returns></returns>
        public static string ToLogString(this Exception exception)
        {
            // Null input returns null here, whereas the other helpers return an empty string.
            return exception == null
                    ? null
                    : GetLogMessage(exception) + Environment.NewLine + GetStackTrace(exception);
        }

        /// <summary>
        /// Unlike the log form, this leaves out type names and stack traces and puts each inner
        /// message on a new line.
        /// </summary>
        public static string GetUserMessage(Exception exception)
        {
            if (exception == null)
                return string.Empty;

            var message = exception.Message;
            return exception.InnerException == null
                ? message
                : message + Environment.NewLine + " ---> " + GetUserMessage(exception.InnerException);
        }

        private static string GetLogMessage(Exception exception)
        {
            if (exception == null)
                return string.Empty;

            // Each level adds "Type: Message", chained with " ---> ", outermost first.
            var message = exception.GetType().FullName + ": " + exception.Message;
            return exception.InnerException == null
                ? message
                : message + " ---> " + GetLogMessage(exception.InnerException);
        }

        private static string GetStackTrace(Exception exception)
        {
            if (exception == null)
                return string.Empty;

            var stackTrace = exception.StackTrace;
            // With no stack trace the separator is omitted, so no stray header is printed for an
            // exception that was never thrown.
            var header = stackTrace == null
                    ? string.Empty
                    : Environment.NewLine + "--- End of inner exception stack trace ---" + Environment.NewLine;
            // Recursion puts the innermost trace first and the outer trace last, with a separator
            // header between them.
            return exception.InnerException == null
                    ? stackTrace
                    : GetStackTrace(exception.InnerException) + header + stackTrace;
        }
    }
}

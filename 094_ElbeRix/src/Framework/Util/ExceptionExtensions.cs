/*
 * Builds one string holding an exception's message and stack trace, then those of each nested
 * inner exception.
 */
using System;

namespace ElbeRix.Framework.Util
{
    public static class ExceptionExtensions
    {
        public static string AllMessages(this Exception exception)
        {
            return AllMessages(exception, Environment.NewLine);
        }

        public static string AllMessages(this Exception exception, string innerMessageSeparator)
        {
            var str = $"{exception.Message} at {exception.StackTrace}";
            // Walks the InnerException chain to its end, adding each inner exception after the
            // separator with an "InnerException: " label.
            for (var e = exception; e.InnerException != null; e = e.InnerException)
            {
                var innerStr = $"{e.InnerException.Message} at {e.InnerException.StackTrace}";
                str += innerMessageSeparator + "InnerException: " + innerStr;
            }
            return str;
        }
    }
}

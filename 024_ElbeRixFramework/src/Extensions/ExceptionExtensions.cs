/*
 * Turns exceptions into text. ToLogString joins the chain of types and messages with the stack
 * traces, innermost first, while GetUserMessage keeps only the messages.
 */
using System;
using System.Text;

namespace ElbeRix.Framework.Extensions
{
	public static class ExceptionExtensions
	{
		public static string ToLogString(this Exception exception)
		{
			// Unlike the helpers, which return an empty string, a null exception yields null,
			// which becomes a null ExceptionInfo in context logs.
			if (exception == default(Exception))
			{
				return null;
			}

			return GetLogMessage(exception) + Environment.NewLine + GetStackTrace(exception);
		}
		public static string GetUserMessage(Exception exception)
		{
			if (exception == null)
			{
				return string.Empty;
			}

			var builder = new StringBuilder(exception.Message);

			if (exception.InnerException != null)
			{
				// An outer message "Save failed" with an inner "Timeout" gives "Save failed", a
				// new line, then " ---> Timeout".
				builder.Append(Environment.NewLine + " ---> " + GetUserMessage(exception.InnerException));
			}

			return builder.ToString();
		}
		private static string GetLogMessage(Exception exception)
		{
			if (exception == null)
			{
				return string.Empty;
			}

			// For example "System.InvalidOperationException: Save failed --->
			// System.TimeoutException: Timeout".
			var sb = new StringBuilder(exception.GetType().FullName).Append(": ").Append(exception.Message);

			if (exception.InnerException != null)
			{
				sb.Append(" ---> ").Append(GetLogMessage(exception.InnerException));
			}

			return sb.ToString();
		}
		private static string GetStackTrace(Exception exception)
		{
			if (exception == null)
			{
				return string.Empty;
			}

			string stackTrace = exception.StackTrace;

			// An outer exception without a stack trace adds no marker, so only the inner traces
			// appear; an exception with neither an inner exception nor a stack trace yields null.
			var innerExceptionMarker = stackTrace == null
				? string.Empty
				: Environment.NewLine
					+ "--- End of inner exception stack trace ---"
					+ Environment.NewLine
					+ stackTrace;

			if (exception.InnerException != null)
			{
				return GetStackTrace(exception.InnerException) + innerExceptionMarker;
			}

			return stackTrace;
		}
	}
}

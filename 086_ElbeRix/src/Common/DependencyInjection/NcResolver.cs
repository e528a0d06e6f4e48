/*
 * Holds the process-wide logger and log context as settable statics. They default to a
 * Trace-backed logger and an empty context until something assigns replacements.
 */
using System;
using ElbeRix.Common.Log;

namespace ElbeRix.Common.DependencyInjection
{
    /// <summary>The client's logger and the context its log lines carry.</summary>
    public static class NcResolver
    {
        public static INcLogger Logger { get; set; } = new TraceLogger();
        public static IContextLogInfo ContextLogInfo { get; set; } = new ContextLogInfoEmpty();

        /// <summary>
        /// Sends every level to Trace.WriteLine unchanged. IsDebugEnabled starts false, so callers
        /// that check it first, such as MethodCallLog, write no debug lines by default.
        /// </summary>
        private sealed class TraceLogger : INcLogger
        {
            public bool IsDebugEnabled { get; set; }
            public void LogDebug(string message) => System.Diagnostics.Trace.WriteLine(message);
            public void LogInfo(string message) => System.Diagnostics.Trace.WriteLine(message);
            public void LogError(string message) => System.Diagnostics.Trace.WriteLine(message);
        }
    }

    public interface INcLogger
    {
        bool IsDebugEnabled { get; }
        void LogDebug(string message);
        void LogInfo(string message);
        void LogError(string message);
    }
}

/*
 * Wraps the command-line arguments in ParsedArgs, passes them to ImpExEngine.DoOperation with a
 * logger that discards every message, and returns the result cast to int as the process exit code.
 */
using ElbeRix.Flow.Server.Export;

namespace ElbeRix.Flow.Server.ExporterTool
{
    using System;
    using ElbeRix.Framework.Diagnostic.Log;

    class Program
    {
        private static int Main(string[] args)
        {
            return (int)ImpExEngine.DoOperation(new FakeLogger(), new ParsedArgs(args));
        }
    }

    class FakeLogger: INcLogger
    {
        public void LogInfo(string message)
        {
        }

        public void LogError(string message)
        {
        }

        public void LogError(string message, Exception exception)
        {
        }

        public void LogDebug(string message)
        {
        }

        public void LogDebug(string message, Exception exception)
        {
        }

        /// <summary>
        /// These get-only auto-properties are never assigned, so each always reads false.
        /// </summary>
        public bool IsDebugEnabled { get; }
        public bool IsErrorEnabled { get; }
        public bool IsInfoEnabled { get; }
    }
}

/*
 * Pairs a diagnostic context with the TimeMeasurement that owns it. Log calls are forwarded to the
 * resolved diagnostic logger, which receives the wrapper itself and so can reach both the context
 * and the measurement. TimeMeasurement.Init creates one wrapper per measurement, and ToContextLog
 * turns a message into a DiagnosticContextLog for collection by a network server measurement.
 */
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.DependencyInjection;
using ElbeRix.Framework.Extensions;
using System;

namespace ElbeRix.Framework.Diagnostic
{
    public class DiagnosticContextWrapper
    {
        public TimeMeasurement TimeMeasurement { get; set; }
        public DiagnosticContext Context { get; set; }

        public void LogInfo(string message)
        {
            NcResolver.DiagnosticLogger.LogInfo(this, message);
        }

        public void LogError(string message)
        {
            NcResolver.DiagnosticLogger.LogError(this, message, null);
        }

        public void LogError(string message, Exception exception)
        {
            NcResolver.DiagnosticLogger.LogError(this, message, exception);
        }

        public void LogDebug(string message)
        {
            NcResolver.DiagnosticLogger.LogDebug(this, message, null);
        }

        public void LogDebug(string message, Exception exception)
        {
            NcResolver.DiagnosticLogger.LogDebug(this, message, exception);
        }

        /// <summary>
        /// The exception may be null, because the info and single-argument overloads pass none, so
        /// ToLogString runs as an extension method on a possibly null receiver. Time comes from the
        /// DiagnosticContextLog constructor.
        /// </summary>
        public DiagnosticContextLog ToContextLog(string message, Exception exception, ContextLogLevel logLevel)
        {
            return new DiagnosticContextLog
            {
                DiagnosticContext = Context,
                Message = message,
                ExceptionInfo = exception.ToLogString(),
                LogLevel = logLevel
            };
        }
    }
}

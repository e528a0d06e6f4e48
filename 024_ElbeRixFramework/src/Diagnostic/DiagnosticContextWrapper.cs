/*
 * Ties a diagnostic context to the TimeMeasurement that owns it and forwards log calls to the
 * diagnostic logger. It passes itself, so the logger can reach both the context and, through
 * TimeMeasurement, the root context that picks where the log goes. ToContextLog turns one call
 * into the record that gets serialized or collected.
 */
using System;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.Extensions;

namespace ElbeRix.Framework.Diagnostic
{
    public class DiagnosticContextWrapper
    {
        private readonly INcDiagnosticLogger _diagnosticLogger;

        public DiagnosticContextWrapper(INcDiagnosticLogger diagnosticLogger)
        {
            _diagnosticLogger = diagnosticLogger;
        }

        public TimeMeasurement TimeMeasurement { get; set; }
        public DiagnosticContext Context { get; set; }

        public void LogInfo(string message)
        {
           _diagnosticLogger.LogInfo(this, message);
        }

        public void LogError(string message)
        {
            // The overloads without an exception pass null, which ToContextLog turns into a null
            // ExceptionInfo.
            _diagnosticLogger.LogError(this, message, null);
        }
        public void LogError(string message, Exception exception)
        {
            _diagnosticLogger.LogError(this, message, exception);
        }

        public void LogDebug(string message)
        {
            _diagnosticLogger.LogDebug(this, message, null);
        }
        public void LogDebug(string message, Exception exception)
        {
            _diagnosticLogger.LogDebug(this, message, exception);
        }

        /// <summary>
        /// A new record is built on each call, so its Time is the moment of logging rather than the
        /// moment the context was created.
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

/*
 * Writes diagnostic entries either as plain logger messages or as serialized, tagged payloads.
 * Each Log method except LogNetworkContextlogs first checks
 * DiagnosticConfiguration.EnableDiagnosticLog. When it is off, messages go straight to
 * NcResolver.Logger and time measurements are dropped. When it is on, the entry is serialized with
 * type-name handling, wrapped in a start and end tag pair, and offered to
 * TryLogToDedicatedStorage; only if that returns false does it go to NcResolver.Logger at the
 * matching level.
 */
using System;
using System.Text;
using ElbeRix.Framework.DependencyInjection;
using ElbeRix.Framework.Diagnostic.Contexts;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Framework.Diagnostic.Log
{
    public class NcDiagnosticLogger : INcDiagnosticLogger
    {
        /// <summary>
        /// These tag pairs surround each serialized payload, so every time measurement or context
        /// log is delimited and the two kinds can be told apart in log text.
        /// </summary>
        public const string TIME_START_TAG = "TIME_MEASUREMENT_START_TAG";
        public const string TIME_END_TAG = "TIME_MEASUREMENT_END_TAG";

        public const string CONTEXT_START_TAG = "DIAGNOSTIC_CONTEXT_LOG_START_TAG";
        public const string CONTEXT_END_TAG = "DIAGNOSTIC_CONTEXT_LOG_END_TAG";

        /// <summary>
        /// Unlike the other methods, this writes nothing at all when diagnostic logging is off;
        /// when it is on, the serialized TimeMeasurementLog goes to dedicated storage or else to
        /// the Debug log.
        /// </summary>
        public void Log(TimeMeasurement timeMeasurement)
        {
            if (!DiagnosticConfiguration.EnableDiagnosticLog)
                return;

            TimeMeasurementLog timeMeasurementLog = timeMeasurement.ToLog();

            string serializedTimeMeasurement = NcResolver.SerializerWithObjectTypeNameHandling.Serialize(timeMeasurementLog);
            string logContent = TIME_START_TAG + serializedTimeMeasurement + TIME_END_TAG;

            if (!TryLogToDedicatedStorage(timeMeasurement, logContent))
                NcResolver.Logger.LogDebug(logContent);
        }
        public void LogInfo(DiagnosticContextWrapper contextWrapper, string message)
        {
            if (!DiagnosticConfiguration.EnableDiagnosticLog)
            {
                NcResolver.Logger.LogInfo(message);
                return;
            }

            string logContent = GetLogContent(contextWrapper, message, null, ContextLogLevel.Info);

            if (!TryLogToDedicatedStorage(contextWrapper.TimeMeasurement, logContent))
                NcResolver.Logger.LogInfo(logContent);
        }

        public void LogError(DiagnosticContextWrapper contextWrapper, string message, Exception exception)
        {
            if (!DiagnosticConfiguration.EnableDiagnosticLog)
            {
                NcResolver.Logger.LogError(message, exception);
                return;
            }

            string logContent = GetLogContent(contextWrapper, message, exception, ContextLogLevel.Error);

            if (!TryLogToDedicatedStorage(contextWrapper.TimeMeasurement, logContent))
                NcResolver.Logger.LogError(logContent);
        }

        public void LogDebug(DiagnosticContextWrapper contextWrapper, string message, Exception exception)
        {
            if (!DiagnosticConfiguration.EnableDiagnosticLog)
            {
                NcResolver.Logger.LogDebug(message, exception);
                return;
            }

            string logContent = GetLogContent(contextWrapper, message, exception, ContextLogLevel.Debug);

            if (!TryLogToDedicatedStorage(contextWrapper.TimeMeasurement, logContent))
                NcResolver.Logger.LogDebug(logContent);
        }

        /// <summary>
        /// Does nothing in this class; NcClientDiagnosticLogger overrides it to process context
        /// logs received in a NetworkLog.
        /// </summary>
        public virtual void LogNetworkContextlogs(TimeMeasurementNetworkClient rootTimeMeasurement, NetworkLog networkLog)
        {

        }

        /// <summary>
        /// Turns the wrapper into a DiagnosticContextLog with the given message, exception and
        /// level, then serializes and tags it through the protected overload.
        /// </summary>
        private static string GetLogContent(
            DiagnosticContextWrapper contextWrapper,
            string message,
            Exception exception,
            ContextLogLevel logLevel)
        {
            var logContent = new StringBuilder();

            DiagnosticContextLog contextLog = contextWrapper.ToContextLog(message, exception, logLevel);
            string serializedContextLog = GetLogContent(contextLog);

            logContent.Append(serializedContextLog);
            return logContent.ToString();
        }

        protected static string GetLogContent(DiagnosticContextLog contextLog)
        {
            string serializedContextLog = NcResolver.SerializerWithObjectTypeNameHandling.Serialize(contextLog);
            
            return CONTEXT_START_TAG + serializedContextLog + CONTEXT_END_TAG;
        }

        /// <summary>
        /// Returns true only when the measurement's RootContext implements
        /// IDedicatedStorageContext, after handing the content to the dedicated storage logger;
        /// false tells callers to use the general logger instead.
        /// </summary>
        protected static bool TryLogToDedicatedStorage(TimeMeasurement timeMeasurement, string logContent)
        {
            var context = timeMeasurement.RootContext as IDedicatedStorageContext;

            if (context == null)
                return false;

            NcResolver.DedicatedStorageLogger.Log(context, logContent);
            return true;
        }
    }
}

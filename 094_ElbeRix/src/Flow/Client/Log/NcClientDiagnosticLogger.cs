/*
 * Replays the context logs carried in a NetworkLog into local logging. When diagnostic logging is
 * off, each entry becomes plain text at its own level. When it is on, each entry is serialized
 * with the base class's tags and sent to the dedicated storage of the root time measurement's
 * context, or to the Info log when that context has no dedicated storage.
 */
using System;
using ElbeRix.Framework.DependencyInjection;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Flow.Client.Log
{
    public class NcClientDiagnosticLogger : NcDiagnosticLogger
    {
        public override void LogNetworkContextlogs(TimeMeasurementNetworkClient rootTimeMeasurement, NetworkLog networkLog)
        {
            // A null networkLog or a null ContextLogs list is skipped without logging anything.
            if (networkLog?.ContextLogs == null)
                return;
            
            foreach (DiagnosticContextLog contextLog in networkLog.ContextLogs)
            {
                LogContextlog(rootTimeMeasurement, contextLog);
            }
        }

        private static void LogContextlog(TimeMeasurement rootTimeMeasurement, DiagnosticContextLog contextLog)
        {
            if (!DiagnosticConfiguration.EnableDiagnosticLog)
            {
                LogWithBasicLogger(contextLog);
                return;
            }

            string logContent = GetLogContent(contextLog);

            // The fallback writes every entry at Info, whatever its own LogLevel.
            if (!TryLogToDedicatedStorage(rootTimeMeasurement, logContent))
                NcResolver.Logger.LogInfo(logContent);
        }

        private static void LogWithBasicLogger(DiagnosticContextLog contextLog)
        {
            string logMessage = "Orginal time: " + contextLog.Time + Environment.NewLine +
                                contextLog.Message + Environment.NewLine +
                                contextLog.ExceptionInfo;

            // The levels are checked independently; a level other than Debug, Info or Error
            // matches no branch and is not logged.
            if (contextLog.LogLevel == ContextLogLevel.Debug)
            {
                NcResolver.Logger.LogDebug(logMessage);
            }
            if (contextLog.LogLevel == ContextLogLevel.Info)
            {
                NcResolver.Logger.LogInfo(logMessage);
            }
            if (contextLog.LogLevel == ContextLogLevel.Error)
            {
                NcResolver.Logger.LogError(logMessage);
            }
        }
    }
}

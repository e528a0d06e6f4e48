/*
 * Describes a sink for diagnostics: finished time measurements, info, error and debug messages
 * tied to a wrapped context (error and debug with an exception), and network logs under a root
 * network client.
 */
using System;

namespace ElbeRix.Framework.Diagnostic.Log
{
    public interface INcDiagnosticLogger
    {
        void Log(TimeMeasurement timeMeasurement);
        void LogInfo(DiagnosticContextWrapper contextWrapper, string message);
        void LogError(DiagnosticContextWrapper contextWrapper, string message, Exception exception);
        void LogDebug(DiagnosticContextWrapper contextWrapper, string message, Exception exception);
        void LogNetworkContextLogs(TimeMeasurementNetworkClient rootTimeMeasurement, NetworkLog networkLog);
    }
}

/*
 * Diagnostic logger that discards everything: every method returns without effect, including the
 * root measurement log sent by TimeMeasurement.Dispose and the network log hook. NcResolver names
 * it as the second type argument when resolving INcDiagnosticLogger.
 */
using System;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Framework.Diagnostic.Log
{
    public class NcDiagnosticLoggerEmpty : INcDiagnosticLogger
    {
        public void Log(TimeMeasurement timeMeasurement)
        {

        }

        public void LogInfo(DiagnosticContextWrapper contextWrapper, string message)
        {

        }

        public void LogError(DiagnosticContextWrapper contextWrapper, string message, Exception exception)
        {

        }

        public void LogDebug(DiagnosticContextWrapper contextWrapper, string message, Exception exception)
        {

        }

        public void LogNetworkContextlogs(TimeMeasurementNetworkClient rootTimeMeasurement, NetworkLog networkLog)
        {

        }
    }
}

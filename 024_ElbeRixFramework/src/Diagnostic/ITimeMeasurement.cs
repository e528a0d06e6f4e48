/*
 * Describes a disposable timer that reports elapsed milliseconds and writes debug, info and error
 * messages against a root diagnostic context. It spawns child measurements keyed by a string,
 * optionally with another context or as a network client, and can be stopped and turned into a log
 * record.
 */
using ElbeRix.Framework.Diagnostic.Log;
using System;

namespace ElbeRix.Framework.Diagnostic
{
    public interface ITimeMeasurement : IDisposable
    {
        long ElapsedMilliseconds { get; }
        DiagnosticContext RootContext { get; }

        void LogContextDebug(string message);
        void LogContextDebug(string message, Exception exception);

        void LogContextError(string message);
        void LogContextError(string message, Exception exception);

        void LogContextInfo(string message);

        TimeMeasurement Spawn(string performanceMeasurementKey);
        TimeMeasurement Spawn(string performanceMeasurementKey, DiagnosticContext context);
        TimeMeasurementNetworkClient SpawnNetworkClient(string performanceMeasurementKey);

        void Stop();

        TimeMeasurementLog ToLog();
    }
}

/*
 * Writes the diagnostic context entries carried by a network log into the client's logs. When
 * diagnostic logging is off, each entry goes to the basic logger at its own level. When it is on,
 * the entry's formatted content goes to dedicated storage. If that attempt fails, the content is
 * logged at info level instead.
 */
namespace ElbeRix.Flow.Client.Log
{
	using Framework.Diagnostic;
	using Framework.Diagnostic.Log;
    using System;
    using Framework.Json;

    public class NcClientDiagnosticLogger : NcDiagnosticLogger
	{
		public NcClientDiagnosticLogger(INcLogger ncLogger, INcDedicatedStorageLogger dedicatedStorageLogger, IDiagnosticConfiguration diagnosticConfiguration)
			: base(ncLogger, dedicatedStorageLogger, diagnosticConfiguration, new JsonDotNetSerializerWithObjectTypeNameHandling())
		{
		}

        public override void LogNetworkContextLogs(TimeMeasurementNetworkClient rootTimeMeasurement, NetworkLog networkLog)
        {
            // A null network log or a null context list logs nothing.
            if (networkLog?.ContextLogs == null)
            {
                return;
            }

            foreach (DiagnosticContextLog contextLog in networkLog.ContextLogs)
            {
                LogContextLog(rootTimeMeasurement, contextLog);
            }
        }

		private void LogContextLog(TimeMeasurement rootTimeMeasurement, DiagnosticContextLog contextLog)
		{
			if (!_diagnosticConfiguration.EnableDiagnosticLog)
			{
				LogWithBasicLogger(contextLog);

				return;
			}

			string logContent = GetLogContent(contextLog);

			// A false result from the dedicated storage attempt falls back to an info entry, so
			// the content is still recorded.
			if (!TryLogToDedicatedStorage(rootTimeMeasurement, logContent))
			{
				_ncLogger.LogInfo(logContent);
			}
		}

		private void LogWithBasicLogger(DiagnosticContextLog contextLog)
		{
			// The entry's recorded time is put in front, kept apart from the moment the basic
			// logger writes it.
			string logContent = "Original time: " + contextLog.Time + Environment.NewLine + contextLog.Message + Environment.NewLine + contextLog.ExceptionInfo;

			// Each level is checked on its own, and levels other than Debug, Info and Error
			// produce no output.
			if (contextLog.LogLevel == ContextLogLevel.Debug)
			{
				_ncLogger.LogDebug(logContent);
			}

			if (contextLog.LogLevel == ContextLogLevel.Info)
			{
				_ncLogger.LogInfo(logContent);
			}

			if (contextLog.LogLevel == ContextLogLevel.Error)
			{
				_ncLogger.LogError(logContent);
			}
		}
	}
}

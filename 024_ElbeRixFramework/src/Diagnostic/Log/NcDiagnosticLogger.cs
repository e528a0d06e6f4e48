/*
 * Decides where diagnostic output goes. When the EnableDiagnosticLog switch is off, timing trees
 * are dropped and context messages go to the general INcLogger as plain text. When it is on, each
 * entry is serialized with type names and wrapped in a start and end tag pair. It is then written
 * to dedicated storage if the measurement's root context implements IDedicatedStorageContext.
 * Otherwise it goes to the general logger, at debug level for timing trees and at the matching
 * level for context messages.
 */
using System;
using ElbeRix.Framework.Diagnostic.Contexts;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Framework.Diagnostic.Log
{
    public class NcDiagnosticLogger : INcDiagnosticLogger
    {
	    protected readonly INcLogger _ncLogger;
	    private readonly INcDedicatedStorageLogger _dedicatedStorageLogger;
	    protected readonly IDiagnosticConfiguration _diagnosticConfiguration;
	    private readonly ISerializerWithObjectTypeNameHandling _serializerWithObjectTypeNameHandling;

		/// <summary>
		/// Each tag pair marks where a serialized payload starts and ends inside a log line, one
		/// pair for timing trees and one for context records.
		/// </summary>
		public const string TIME_START_TAG = "TIME_MEASUREMENT_START_TAG";
        public const string TIME_END_TAG = "TIME_MEASUREMENT_END_TAG";

        public const string CONTEXT_START_TAG = "DIAGNOSTIC_CONTEXT_LOG_START_TAG";
        public const string CONTEXT_END_TAG = "DIAGNOSTIC_CONTEXT_LOG_END_TAG";

		public NcDiagnosticLogger(
			INcLogger ncLogger,
			INcDedicatedStorageLogger dedicatedStorageLogger,
			IDiagnosticConfiguration diagnosticConfiguration,
			ISerializerWithObjectTypeNameHandling serializerWithObjectTypeNameHandling)
	    {
		    _ncLogger = ncLogger;
		    _dedicatedStorageLogger = dedicatedStorageLogger;
			_diagnosticConfiguration = diagnosticConfiguration;
			_serializerWithObjectTypeNameHandling = serializerWithObjectTypeNameHandling;
		}

		public void Log(TimeMeasurement timeMeasurement)
        {
	        // With the switch off the whole timing tree is dropped, unlike the context log
	        // methods, which still write the plain message.
	        if (!_diagnosticConfiguration.EnableDiagnosticLog)
	        {
		        return;
	        }

	        // ToLog walks the whole tree, so one root call serializes every nested measurement.
	        var logContent = timeMeasurement.ToLog();
            var logSerialized = _serializerWithObjectTypeNameHandling.Serialize(logContent);
            var containedLog = TIME_START_TAG + logSerialized + TIME_END_TAG;

            var result = TryLogToDedicatedStorage(timeMeasurement, containedLog);

			if (!result)
			{
				_ncLogger.LogDebug(containedLog);
			}
        }

		public void LogInfo(DiagnosticContextWrapper contextWrapper, string message)
		{
			if (!_diagnosticConfiguration.EnableDiagnosticLog)
			{
				_ncLogger.LogInfo(message);
				return;
			}

			var log = GetLogContent(contextWrapper, message, null, ContextLogLevel.Info);
			// Storage is chosen by the measurement's root context, not the wrapper's own context.
			// A child spawned with a dedicated context under a basic root therefore still goes to
			// the general logger.
			var result = TryLogToDedicatedStorage(contextWrapper.TimeMeasurement, log);

			if (!result)
			{
				_ncLogger.LogInfo(log);
			}
		}

		public void LogError(DiagnosticContextWrapper contextWrapper, string message, Exception exception)
		{
			if (!_diagnosticConfiguration.EnableDiagnosticLog)
			{
				_ncLogger.LogError(message, exception);
				return;
			}

			var log = GetLogContent(contextWrapper, message, exception, ContextLogLevel.Error);
			var result = TryLogToDedicatedStorage(contextWrapper.TimeMeasurement, log);

			if (!result)
			{
				// The exception is already inside the serialized ExceptionInfo, so only the
				// wrapped text is passed on.
				_ncLogger.LogError(log);
			}
		}

		public void LogDebug(DiagnosticContextWrapper contextWrapper, string message, Exception exception)
		{
			if (!_diagnosticConfiguration.EnableDiagnosticLog)
			{
				_ncLogger.LogDebug(message, exception);
				return;
			}

			var log = GetLogContent(contextWrapper, message, exception, ContextLogLevel.Debug);
			var result = TryLogToDedicatedStorage(contextWrapper.TimeMeasurement, log);

			if (!result)
			{
				_ncLogger.LogDebug(log);
			}
		}

		/// <summary>
		/// Does nothing here; it is virtual so a subclass can handle network logs.
		/// </summary>
		public virtual void LogNetworkContextLogs(TimeMeasurementNetworkClient rootTimeMeasurement, NetworkLog networkLog)
		{

		}

		private string GetLogContent(DiagnosticContextWrapper contextWrapper, string message, Exception exception, ContextLogLevel logLevel)
		{
			var contextLog = contextWrapper.ToContextLog(message, exception, logLevel);

			return GetLogContent(contextLog);
		}
		protected string GetLogContent(DiagnosticContextLog contextLog)
		{
			var logSerialized = _serializerWithObjectTypeNameHandling.Serialize(contextLog);

			return CONTEXT_START_TAG + logSerialized + CONTEXT_END_TAG;
		}

		protected bool TryLogToDedicatedStorage(TimeMeasurement timeMeasurement, string logContent)
		{
			// A null root context also fails the pattern match and returns false.
			if (!(timeMeasurement.RootContext is IDedicatedStorageContext dedicatedStorageContext))
			{
				return false;
			}

			// Reports success once the content is handed over, whatever the storage logger then
			// does with it.
			_dedicatedStorageLogger.Log(dedicatedStorageContext, logContent);

			return true;
		}
    }
}

/*
 * Diagnostic logger whose members all do nothing. NcResolver falls back to it when no
 * INcDiagnosticLogger is registered, so timing trees and context messages are silently dropped.
 */
using System;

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

		public void LogNetworkContextLogs(TimeMeasurementNetworkClient rootTimeMeasurement, NetworkLog networkLog)
		{

		}
	}
}

/*
 * Declares three logging contracts: plain messages at three levels with checks for whether each
 * level is on, diagnostic logging tied to a context wrapper and to time measurements, and raw text
 * written to a dedicated storage context.
 */
using System;
using ElbeRix.Framework.Diagnostic.Contexts;

namespace ElbeRix.Framework.Diagnostic.Log
{
	public enum ContextLogLevel
	{
		Debug,
		Info,
		Error
	}

	public interface INcDedicatedStorageLogger
	{
		void Log(IDedicatedStorageContext dedicatedStorageContext, string contents);
	}

	public interface INcDiagnosticLogger
	{
		void Log(TimeMeasurement timeMeasurement);
		void LogInfo(DiagnosticContextWrapper contextWrapper, string message);
		void LogError(DiagnosticContextWrapper contextWrapper, string message, Exception exception);
		void LogDebug(DiagnosticContextWrapper contextWrapper, string message, Exception exception);
		void LogNetworkContextlogs(TimeMeasurementNetworkClient rootTimeMeasurement, NetworkLog networkLog);
	}

	public interface INcLogger
	{
		void LogInfo(string message);
		void LogError(string message);
		void LogError(string message, Exception exception);

		void LogDebug(string message);
		void LogDebug(string message, Exception exception);
		/// <summary>
		/// These flags can be checked before building a costly message for a level that is turned
		/// off.
		/// </summary>
		bool IsDebugEnabled { get; }
		bool IsErrorEnabled { get; }
		bool IsInfoEnabled { get; }
	}
}

/*
 * Root measurement for handling an incoming call. Besides logging context messages as usual, it
 * keeps them as DiagnosticContextLog records in ContextLogs, the same record type that NetworkLog
 * holds next to a timing tree.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Framework.Diagnostic
{
	public class TimeMeasurementNetworkServer : TimeMeasurement
	{
		public TimeMeasurementNetworkOption MeasurementNetworkOption { get; set; }
		public List<DiagnosticContextLog> ContextLogs { get; set; } = new List<DiagnosticContextLog>();

		/// <summary>
		/// Goes through the internal constructor, so the logger comes from NcResolver.
		/// </summary>
		public TimeMeasurementNetworkServer(string performanceMeasurementKey, DiagnosticContext context) : base(performanceMeasurementKey, context)
		{

		}

		/// <summary>
		/// Since children forward logs upward, this gets entries from all descendants; with None
		/// nothing is kept.
		/// </summary>
		protected override void ProcessContextLog(DiagnosticContextWrapper contextWrapper, string message, Exception exception, ContextLogLevel logLevel)
		{
			if (MeasurementNetworkOption == TimeMeasurementNetworkOption.None)
			{
				return;
			}

			// Messages logged on this root itself arrive here too, and each record keeps the
			// context of whichever measurement logged it.
			ContextLogs.Add(contextWrapper.ToContextLog(message, exception, logLevel));
		}
	}
}

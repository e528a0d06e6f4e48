/*
 * Child measurement for an outgoing call. It can carry the remote side's timing tree and attach it
 * under itself when serialized.
 */
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Framework.Diagnostic
{
	public class TimeMeasurementNetworkClient : TimeMeasurement
	{
		private TimeMeasurementLog NetworkMeasurementLog { get; set; }
		internal TimeMeasurementNetworkClient(string performanceMeasurementKey, TimeMeasurement parent) : base(performanceMeasurementKey, parent)
		{

		}

		public void AddNetworkMeasurementLog(TimeMeasurementLog networkMeasurementLog)
		{
			// Replaces any earlier log, so only the last one is merged.
			NetworkMeasurementLog = networkMeasurementLog;
		}

		public override TimeMeasurementLog ToLog()
		{
			var timeMeasurementLog = base.ToLog();

			// Merge with network time measurement
			if (NetworkMeasurementLog != null)
			{
				// base.ToLog builds a new list on each call, so repeated calls never add the
				// remote log twice.
				timeMeasurementLog.InnerMeasurementLogs.Add(NetworkMeasurementLog);
			}

			return timeMeasurementLog;
		}
	}
}

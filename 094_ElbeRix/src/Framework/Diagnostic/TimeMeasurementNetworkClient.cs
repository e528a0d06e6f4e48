/*
 * Child measurement for an outgoing network call, created by SpawnNetworkClient through its
 * internal constructor. It can attach a separately built TimeMeasurementLog to its own snapshot.
 */
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Framework.Diagnostic
{
    public class TimeMeasurementNetworkClient : TimeMeasurement
    {
        internal TimeMeasurementNetworkClient(string performanceMeasurementKey, TimeMeasurement parent)
            : base(performanceMeasurementKey, parent)
        {
        }

        private TimeMeasurementLog NetworkMeasurementLog { get; set; }

        public void AddNetworkMeasurementLog(TimeMeasurementLog networkMeasurementLog)
        {
            this.NetworkMeasurementLog = networkMeasurementLog;
        }

        /// <summary>
        /// The attached log is appended after the client's own children, so it shows as one more
        /// inner measurement; only the last value passed to AddNetworkMeasurementLog is kept.
        /// </summary>
        public override TimeMeasurementLog ToLog()
        {
            TimeMeasurementLog timeMeasurementLog = base.ToLog();
            if (this.NetworkMeasurementLog != null)
                timeMeasurementLog.InnerMeasurementLogs.Add(this.NetworkMeasurementLog);
            return timeMeasurementLog;
        }
    }
}

/*
 * Root measurement that can gather the context logs of its whole tree and return them together
 * with its timing as a NetworkLog. Collection stays off while MeasurementNetworkOption is None,
 * which is its default.
 */
using ElbeRix.Framework.Diagnostic.Log;
using System;
using System.Collections.Generic;

namespace ElbeRix.Framework.Diagnostic
{
    public class TimeMeasurementNetworkServer : TimeMeasurement
    {
        public TimeMeasurementNetworkServer(string performanceMeasurementKey, DiagnosticContext context)
            : base(performanceMeasurementKey, context)
        {
            ContextLogs = new List<DiagnosticContextLog>();
            MeasurementNetworkOption = TimeMeasurementNetworkOption.None;
        }

        public TimeMeasurementNetworkOption MeasurementNetworkOption { get; set; }
        public List<DiagnosticContextLog> ContextLogs { get; set; }

        /// <summary>
        /// Reached directly or from any descendant through the base forwarding; it does not forward
        /// further, and while the option is None the message is dropped.
        /// </summary>
        protected override void ProcessContextLog(DiagnosticContextWrapper contextWrapper, string message, Exception exception, ContextLogLevel logLevel)
        {
            if (MeasurementNetworkOption == TimeMeasurementNetworkOption.None)
                return;

            this.ContextLogs.Add(contextWrapper.ToContextLog(message, exception, logLevel));
        }

        /// <summary>
        /// Returns null when collection is off; otherwise the result holds this instance's
        /// ContextLogs list itself.
        /// </summary>
        public NetworkLog ToNetworkLog()
        {
            if (MeasurementNetworkOption == TimeMeasurementNetworkOption.None)
                return null;

            return new NetworkLog
            {
                MeasurementLog = this.ToLog(),
                ContextLogs = this.ContextLogs
            };
        }
    }
}

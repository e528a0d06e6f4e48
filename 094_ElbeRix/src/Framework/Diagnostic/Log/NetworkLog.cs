/*
 * Bundles a measurement tree with the context logs gathered for it, as built by
 * TimeMeasurementNetworkServer.ToNetworkLog.
 */
using System.Collections.Generic;

namespace ElbeRix.Framework.Diagnostic.Log
{
    public class NetworkLog
    {
        public TimeMeasurementLog MeasurementLog { get; set; }
        public List<DiagnosticContextLog> ContextLogs { get; set; }
    }
}

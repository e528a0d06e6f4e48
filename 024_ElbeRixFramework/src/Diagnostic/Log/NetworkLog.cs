/*
 * Pairs a timing tree with its context log records for network logging.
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

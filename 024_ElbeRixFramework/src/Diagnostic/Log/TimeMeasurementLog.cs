/*
 * Serializable snapshot of one measurement node and, recursively, its children; ParentIdentity is
 * Guid.Empty for a root.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Framework.Diagnostic.Log
{
    public class TimeMeasurementLog
    {
        public Guid Identity { get; set; }
        public Guid ParentIdentity { get; set; }

        public DiagnosticContext Context { get; set; }
        public string PerformanceMeasurementKey { get; set; }
        public DateTime Start { get; set; }
        public long ElapsedMilliseconds { get; set; }
        /// <summary>
        /// Starts as an empty list so entries can be appended without a null check.
        /// </summary>
        public List<TimeMeasurementLog> InnerMeasurementLogs { get; set; } = new List<TimeMeasurementLog>();
    }
}

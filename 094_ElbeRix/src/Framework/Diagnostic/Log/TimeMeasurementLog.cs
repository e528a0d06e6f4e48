/*
 * Snapshot of one TimeMeasurement produced by ToLog. InnerMeasurementLogs holds the child
 * snapshots, forming a tree, and ParentIdentity is Guid.Empty for a root. ElapsedMilliseconds is 0
 * if the measurement had not been stopped when it was snapshotted.
 */
using ElbeRix.Framework.DependencyInjection;
using System;
using System.Collections.Generic;

namespace ElbeRix.Framework.Diagnostic.Log
{
    public class TimeMeasurementLog
    {
        public TimeMeasurementLog()
        {
            InnerMeasurementLogs = new List<TimeMeasurementLog>();
        }
        public Guid Identity { get; set; }
        public Guid ParentIdentity { get; set; }
        public DiagnosticContext Context { get; set; }
        public string PerformanceMeasurementKey { get; set; }
        public DateTime Start { get; set; }
        public long ElapsedMilliseconds { get; set; }
        public List<TimeMeasurementLog> InnerMeasurementLogs { get; set; }
    }
}

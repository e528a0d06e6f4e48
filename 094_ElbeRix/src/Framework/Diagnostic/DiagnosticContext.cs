/*
 * Base of all diagnostic contexts; TimeMeasurement.Init stamps TimeMeasurementIdentity with the
 * owning measurement's Identity.
 */
using System;

namespace ElbeRix.Framework.Diagnostic
{
    public abstract class DiagnosticContext
    {
        public Guid TimeMeasurementIdentity { get; set; }
    }
}

/*
 * Base for all contexts; TimeMeasurement overwrites TimeMeasurementIdentity with its own Identity.
 */
using System;

namespace ElbeRix.Framework.Diagnostic
{
    public abstract class DiagnosticContext
    {
        public Guid TimeMeasurementIdentity { get; set; }
    }
}

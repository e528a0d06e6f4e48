/*
 * Adds only a public constructor, which lets code outside this assembly open a root measurement
 * with a key and a context.
 */
using ElbeRix.Framework.DependencyInjection;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Framework.Diagnostic
{
    public class TimeMeasurementCloud : TimeMeasurement
    {
        public TimeMeasurementCloud(string performanceMeasurementKey, DiagnosticContext context)
            : base(performanceMeasurementKey, context)
        {
        }
    }
}

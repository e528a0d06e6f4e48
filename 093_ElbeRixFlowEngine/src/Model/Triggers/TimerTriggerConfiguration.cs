/*
 * Holds a timer trigger's interval in milliseconds, which Trigger.Create converts with
 * TimeSpan.FromMilliseconds.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Triggers
{
    public class TimerTriggerConfiguration : ITypeConvertable
    {
        public TimerTriggerConfiguration(double interval)
        {
            IntervalMilliseconds = interval;
        }

        public double IntervalMilliseconds { get; }
    }
}

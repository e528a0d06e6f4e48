/*
 * Base for running event triggers: it keeps the latest accepted value, and Create builds the
 * concrete Trigger<T> for the configured source. A timer yields a DateTime wrapped in a
 * DateTimeTrinket, BTLE yields bytes parsed by data type, and a scanner yields a string.
 * Subclasses store values through Put, and Latest returns them paired with the target name.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.Triggers
{
    public abstract class Trigger
    {
        private readonly string _target;
        /// <summary>
        /// Starts as an empty string trinket, so Latest called before any accepted event returns
        /// that value rather than null.
        /// </summary>
        private Trinket _latest = StringTrinket.Empty;

        public abstract void Stop();

        public static Trigger Create(EventTriggerConfiguration configuration, ITriggerFactory triggerFactory)
        {
            // For example, an interval of 1500 becomes a TimeSpan of 1.5 seconds.
            return configuration.Match<Trigger>(
                onTimer: timer => new Trigger<DateTime>(configuration.Target, triggerFactory.CreateTimerTrigger(TimeSpan.FromMilliseconds(timer.IntervalMilliseconds)), date => new DateTimeTrinket(date), configuration.RunFilter),
                onBtle: btle => new Trigger<byte[]>(configuration.Target, triggerFactory.CreateBtleTrigger(btle.ServiceUuid, btle.CharacteristicUuid), data => btle.DataType.Parse(data), configuration.RunFilter),
                onScanner: scanner => new Trigger<string>(configuration.Target, triggerFactory.CreateScannerTrigger(), StringTrinket.Create, configuration.RunFilter)
            );
        }

        public abstract void Start(Func<Task> onNext, Action<TriggerDataFailure> onFailure);

        protected Trigger(string target)
        {
            _target = target;
        }

        public NamedTrinket Latest() => new NamedTrinket(_target, _latest);

        protected void Put(Trinket t) => _latest = t;
    }
}

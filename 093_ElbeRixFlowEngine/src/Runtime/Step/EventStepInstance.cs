namespace ElbeRix.Flow.Engine.Runtime.Step
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Framework;
    using Framework.Diagnostic;
    using Framework.Serialization;
    using Model;
    using ElbeRix.Flow.Engine.Context;
    using ElbeRix.Flow.Engine.Runtime.Data;

    /// <summary>
    /// Implements the instance of an <see cref="EventStep"/>.
    /// </summary>
    public class EventStepInstance : SingleConnectionStepInstance
    {
        public EventStepInstance(EventStep step)
            : base(step)
        {
        }

        /// <summary>
        /// NOTE: A bit of a special case, the output for an event step really is its event configuration.
        /// </summary>
        protected override async Task<ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure>> Output(ITrinketSpace trinkets, IExecutionContext context, CreationType creationType, TimeMeasurement measurement)
        {
            var target = this.EventStep.Configuration.Target;
            // On reload, an output already present in the trinket space is reused, so a resumed
            // workflow keeps the value it had instead of a fresh default.
            if (creationType == CreationType.Reloading && 
                trinkets.TryRead(target, out var outputForReloading) )
            {
                var innerTrinket = await outputForReloading;

                return new[] { new NamedTrinket(target, innerTrinket) };
            }

            // Otherwise the output is a default per event kind: the current local time for a
            // timer, the configuration's default for ble, and an empty string for scan.
            var trinket =
                this.EventStep.Configuration.Match(
                    timer => new DateTimeTrinket(System.DateTime.Now),
                    ble => ble.GetDefault(),
                    scan => StringTrinket.Create(string.Empty));

            return new[] { new NamedTrinket(target, trinket ) };
        }

        /// <summary>
        /// Provides access to the <see cref="WorkflowStepInstance.Step">Step</see> property with its actual type.
        /// </summary>
        /// <value>The event step.</value>
        public EventStep EventStep => (EventStep)this.Step;

    }
}

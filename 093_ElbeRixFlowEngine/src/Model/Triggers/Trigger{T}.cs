/*
 * Adapts a source-specific ITrigger<T> to Trigger. Each raw value is converted to a trinket and
 * run through the filter, and only an accepted value is stored with Put before onNext is awaited.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Model.Triggers
{
    internal class Trigger<T> : Trigger
    {
        private readonly ITrigger<T> _impl;
        private readonly Func<T, Trinket> _convert;
        private readonly Func<Trinket, ValueTask<bool>> _filter;

        public Trigger(string target, ITrigger<T> impl, Func<T, Trinket> convert, Func<Trinket, ValueTask<bool>> filter) : base(target)
        {
            _impl = impl;
            _convert = convert;
            _filter = filter;
        }

        public override void Stop() => _impl.Stop();

        public override void Start(Func<Task> onNext, Action<TriggerDataFailure> onFailure) =>
            _impl.Start(async t =>
            {
                Trinket converted = StringTrinket.Empty;

                // The phase moves to Filtering only after conversion succeeds, so a failure is
                // reported with the step that threw; a Parse error reports Conversion.
                var phase = TriggerDataPhase.Conversion;

                try
                {
                    converted = _convert(t);

                    phase = TriggerDataPhase.Filtering;

                    var allow = await _filter(converted);

                    // A false filter result drops the value silently: no failure is reported and
                    // Latest keeps its previous value.
                    if (!allow)
                    {
                        return;
                    }
                }
                catch (Exception e)
                {
                    onFailure(new TriggerDataFailure(e.Message, phase));
                    return;
                }

                // Stored before onNext so that the callback reads this value through Latest;
                // exceptions from onNext are outside the try and are not reported through
                // onFailure.
                Put(converted);

                await onNext();
            });
    }
}

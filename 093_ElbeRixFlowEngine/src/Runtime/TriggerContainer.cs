/*
 * Keeps the running triggers of one owner at a time. Calling Start again for the same owner does
 * nothing. For another owner, Start stops and clears the old triggers, then creates and starts one
 * trigger per configuration. Each firing calls onNext with a fresh space of every trigger's latest
 * value. Stop resets the owner, so the next Start always rebuilds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Triggers;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Util;
using Trigger = ElbeRix.Flow.Engine.Model.Triggers.Trigger;

namespace ElbeRix.Flow.Engine.Runtime
{
    public class TriggerContainer<TOwnerId> where TOwnerId : IEquatable<TOwnerId>
    {
        private readonly List<Trigger> _triggers = new List<Trigger>();
        private IMaybe<TOwnerId> _currentOwner = Actually.No<TOwnerId>();
        private bool _hasScannerTrigger = false;

        public void Start(TOwnerId ownerIdentity, IEnumerable<EventTriggerConfiguration> configurations, ITriggerFactory factory, Func<ITrinketSpace, Task> onNext, Action<TriggerDataFailure> onFailure)
        {
            if (_currentOwner.ValueEquals(ownerIdentity))
            {
                return;
            }

            Stop();

            _currentOwner = ownerIdentity.ToSome();
            _triggers.AddRange(configurations.Select(c => Trigger.Create(c, factory)));
            _triggers.ForEach(t => t.Start(() => onNext(EventsTrinketSpace), onFailure));
            // Computed from the configurations, not the triggers, and reset only by the next
            // Start.
            _hasScannerTrigger = configurations.Any(c => c.ScannerOrNull != null);
        }

        public bool HasScannerTrigger()
        {
            return _hasScannerTrigger;
        }

        public void Stop()
        {
            // Clearing the owner first makes a later Start with the same owner rebuild the
            // triggers.
            _currentOwner = Actually.No<TOwnerId>();
            _triggers.ForEach(t => t.Stop());
            _triggers.Clear();
        }

        /// <summary>
        /// Built anew on each access, so onNext always sees the current latest value of every
        /// trigger.
        /// </summary>
        private ITrinketSpace EventsTrinketSpace =>
            new NamedTrinketsCollection(_triggers.Select(t => t.Latest()));
    }
}
